/*
 * Places sleeve family instances where selected pipes and ducts cross walls and floors of loaded
 * linked models, optionally applying insulation from a stored settings table first. Execute drives
 * it: it snapshots the document's types, loads four sleeve families, takes the selection, collects
 * linked walls and floors with their link instances, then loads and reconciles the settings table
 * and shows the options form. Once confirmed, the form's flags go into fields, SetInsulation runs
 * over the picks in one transaction, and sleeves are placed in another. Face helpers work in link
 * coordinates, and each hit is mapped back to host coordinates before placement.
 */
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using WELBENO.Utils;
using PELROLIN.Revit.Tools.LogicClass;
using PELROLIN.Revit.Tools.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace PELROLIN.Revit.Tools.Cmd.Sleeve
{
    using Parameter = Autodesk.Revit.DB.Parameter;

    /// <summary>
    /// Manual transaction mode means Revit opens no transaction for this command. Execute opens its
    /// own: one to load the sleeve families, one for insulation and one for placement. Each early
    /// exit from the placement stage commits first. The instance fields below are shared between
    /// Execute and the helper methods, so those helpers depend on Execute having filled them.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.NoCommandData)]
    public class SleeveCommand : IExternalCommand
    {
        /// <summary>
        /// Insulation settings table shared by every step. open fills it from the settings file,
        /// and Execute then prunes rows for types no longer in the document and adds rows for new
        /// ones. The form may edit it. SetInsulation and the placement loops read rows through
        /// Find(category, isPipe, typeName), where true selects the pipe list and false the duct
        /// list.
        /// </summary>
        TblDataStorage PipeData = new TblDataStorage();

        /// <summary>
        /// Snapshots of the document's pipe and duct types, taken at the start of Execute; the
        /// table reconciliation compares row type names against these by exact Name match.
        /// </summary>
        List<PipeType> pipeCollection = null;
        List<DuctType> ductCollection = null;
        /// <summary>
        /// Insulation type snapshots. Execute fails when either is empty, and GetPipeInsulationType
        /// and GetDuctInsulationType search these by name, so an insulation type created after the
        /// snapshot is never found by them.
        /// </summary>
        List<PipeInsulationType> PipeinsulationCollection = null;
        List<DuctInsulationType> DuctinsulationCollection = null;

        /// <summary>
        /// Name lists of the pipe and duct insulation types, filled once per Execute in the
        /// collectors' order.
        /// </summary>
        TblInsulationType PipeinsulList = new TblInsulationType();
        TblInsulationType DuctinsulList = new TblInsulationType();

        /// <summary>
        /// Walls and floors come from loaded linked models, not from the host document; rliRefFace
        /// maps each one to the link instance it came from so its geometry can be moved into
        /// host coordinates.
        /// </summary>
        List<Wall> m_walls = new List<Wall>();
        List<Floor> m_floors = new List<Floor>();
        /// <summary>
        /// Keyed by the collected Wall or Floor object itself, not its Id: two links (or the same
        /// model linked twice) can hold elements with the same Id, and each collected element keeps
        /// the instance it was collected through.
        /// </summary>
        Hashtable rliRefFace = new Hashtable();

        /// <summary>
        /// Active document, assigned in Execute. GetInsulationThickness and SetInsulation read this
        /// field instead of taking a parameter, so they only work after Execute has set it.
        /// </summary>
        Document doc = null;

        /// <summary>
        /// Options copied from the form after confirmation. bApplyPipe and bApplyDuct gate
        /// insulation per kind, both in SetInsulation and when sizing sleeves, where a false flag
        /// forces the insulation thickness to zero. bKeepInsulation, when true, leaves existing
        /// insulation as it is and makes the placement loops use its thickness.
        /// </summary>
        bool bKeepInsulation = false;
        bool bApplyPipe = false;
        bool bApplyDuct = false;

        /// <summary>
        /// Runs the whole command: set-up, selection, settings reconciliation, the options form,
        /// insulation and sleeve placement. It returns Failed only when the document has no pipe or
        /// no duct insulation type. Otherwise it returns Succeeded, including when the form is
        /// closed without confirming.
        /// </summary>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // When the shared WorkMain instance reports itself not valid, the command ends at once
            // as Succeeded, with nothing read or changed.
            if (!WorkMain.GetInstance().IsValid)
            {
                return Result.Succeeded;
            }

            String addinPath = System.Reflection.Assembly.GetExecutingAssembly().Location;

            UIApplication uiapp = commandData.Application;
            UIDocument uidoc = uiapp.ActiveUIDocument;
            Autodesk.Revit.ApplicationServices.Application app = uiapp.Application;
            doc = uidoc.Document;

            Autodesk.Revit.DB.View view = doc.ActiveView;

            Autodesk.Revit.Creation.Application revitAppCreator = uiapp.Application.Create;
            Autodesk.Revit.Creation.Document revitDocCreator = doc.Create;

            // Each collector takes every element of that exact class in the host document; linked
            // documents are not searched for types.
            PipeinsulationCollection = new FilteredElementCollector(doc).OfClass(typeof(PipeInsulationType)).OfType<PipeInsulationType>().ToList();
            DuctinsulationCollection = new FilteredElementCollector(doc).OfClass(typeof(DuctInsulationType)).OfType<DuctInsulationType>().ToList();
            ductCollection = new FilteredElementCollector(doc).OfClass(typeof(DuctType)).OfType<DuctType>().ToList();
            pipeCollection = new FilteredElementCollector(doc).OfClass(typeof(PipeType)).OfType<PipeType>().ToList();

            // Both insulation type lists must be non-empty. New settings rows take the first
            // type's name as their default lagging type, and SetInsulation resolves row lagging
            // names against these lists.
            if (!(PipeinsulationCollection.Count() > 0))
            {
                MessageBox.Show("파이프 보온재 타입이 없습니다. 하나이상 추가후 시도 하시기 바랍니다.");
                return Result.Failed;
            }

            if (!(DuctinsulationCollection.Count() > 0))
            {
                MessageBox.Show("덕트 보온재 타입이 없습니다. 하나이상 추가후 시도 하시기 바랍니다.");
                return Result.Failed;
            }

            foreach (PipeInsulationType element in PipeinsulationCollection)
            {     
                PipeinsulList.Add(element.Name);
            }

            // Default lagging type for pipe types that are new to the table; after the guard above
            // the first pipe insulation type always exists here.
            string firstPipeines = string.Empty;
            if (PipeinsulationCollection.Count > 0)
                firstPipeines = PipeinsulationCollection.First().Name;

            foreach (DuctInsulationType element in DuctinsulationCollection)
            {
                DuctinsulList.Add(element.Name);
            }

            string firstDuctines = string.Empty;
            if (DuctinsulationCollection.Count > 0)
                firstDuctines = DuctinsulationCollection.First().Name;

            // Clears walls held from an earlier run through this instance before they are
            // collected again below.
            m_walls.Clear();

            FamilyInstanceCreator openingCreator = null;
            FamilyInstanceCreator rectOpeningCreator = null;
            FamilyInstanceCreator circleOpeningCreator = null;
            FamilyInstanceCreator ovalOpeningCreator = null;

            // Each sleeve family file is looked up in the sleeve library folder under a subfolder
            // named by the running Revit version number, so each Revit version keeps its own
            // family files.
            using (Transaction trans = new Transaction(doc))
            {
                string revit_path = doc.Application.VersionNumber.ToString();
                string lib_path = WELBENO.Utils.Util.GetPELROLINLibraryFolder("Libraries\\Sleeve");

                FileInfo pipeSleeveFamilyPath = new FileInfo(lib_path + "\\" + revit_path + "\\PELROLIN - Pipe Sleeve.rfa");
                FileInfo ductRectSleeveFamilyPath = new FileInfo(lib_path + "\\" + revit_path + "\\PELROLIN - Rectangular Duct Sleeve.rfa");
                FileInfo ductCircleSleeveFamilyPath = new FileInfo(lib_path + "\\" + revit_path + "\\PELROLIN - Round Duct Sleeve.rfa");
                FileInfo ductOvalSleeveFamilyPath = new FileInfo(lib_path + "\\" + revit_path + "\\PELROLIN - Oval Duct Sleeve.rfa");

                trans.Start("Insert Sleeve Family");

                // Each creator is tied to one sleeve family by CheckFamilySymbol and later places
                // instances of it through CreateOpening. The four stay separate because each run
                // shape gets its own family.
                openingCreator = new FamilyInstanceCreator(uiapp);
                openingCreator.CheckFamilySymbol(pipeSleeveFamilyPath, "파이프 슬리브");

                rectOpeningCreator = new FamilyInstanceCreator(uiapp);
                rectOpeningCreator.CheckFamilySymbol(ductRectSleeveFamilyPath, "직사각형 덕트 슬리브");

                circleOpeningCreator = new FamilyInstanceCreator(uiapp);
                circleOpeningCreator.CheckFamilySymbol(ductCircleSleeveFamilyPath, "원형 덕트 슬리브");

                ovalOpeningCreator = new FamilyInstanceCreator(uiapp);
                ovalOpeningCreator.CheckFamilySymbol(ductOvalSleeveFamilyPath, "타원형 덕트 슬리브");

                // Committed before the selection prompt, so the family work is saved into the
                // document before any run is picked, and the later placement transaction finds the
                // sleeve symbols already present.
                trans.Commit();
            }

            // These literals name the sleeve targets offered in the form. The wall loop also
            // writes titleWall into each sleeve's type parameter, while the floor loops write the
            // literal Floor.
            string titleWall = "Wall";
            string titleFloor = "Floor";

            // Keys for lstTargetInsulation, one per run kind found among the picked elements;
            // ducts are keyed by their connector profile shape.
            string pipeKey = "Pipe";
            string rdKey = "RectDuct";
            string cdKey = "RoundDuct";
            string odKey = "OvalDuct";

            // Halves a round duct's diameter when the outer radius odDiamter is worked out in the
            // round duct loops.
            double factorWallOffset = 0.5;

            string strSleeveType = string.Empty;

            // The filter limits picking to elements it accepts. Cancelling the prompt throws
            // Revit's OperationCanceledException, which is not caught in Execute.
            IList<Reference> refElements = uidoc.Selection.PickObjects(ObjectType.Element, new PipeDuctSelectionFilter(), string.Format("슬리브를 삽입할 배관 또는 덕트를 선택:"));

            List<Element> lstElement = new List<Element>();
            foreach (Reference refElement in refElements)
            {
                Element el = doc.GetElement(refElement.ElementId);
                lstElement.Add(el);                
            }

            if (lstElement == null)
                return Result.Failed;

            // Target lists for the form: run kinds present in the selection, and Wall or Floor
            // when loaded links hold any. Each value is added at most once, guarded by Contains.
            List<string> lstTargetInsulation = new List<string>();
            List<string> lstTargetSleeve = new List<string>();

            // Run lists per kind feed both the wall and the floor blocks; each run in them is
            // tested against every collected wall and floor.
            List<Pipe> lstPipes = new List<Pipe>();
            List<Duct> lstRectDucts = new List<Duct>();
            List<Duct> lstRoundDucts = new List<Duct>();
            List<Duct> lstOvalDucts = new List<Duct>();
            List<FamilyInstance> lstFamilyInstances = new List<FamilyInstance>();

            bool bPipe = false;

            // Must run before the checks below, which offer Wall and Floor only when m_walls or
            // m_floors gained elements. It also fills rliRefFace, which the placement loops need
            // to map link geometry.
            GetAllLinkedWallsAndFloors(doc);

             if (m_walls.Count > 0)
                 if (!lstTargetSleeve.Contains(titleWall))
                     lstTargetSleeve.Add(titleWall);

            if (m_floors.Count > 0)
                if (!lstTargetSleeve.Contains(titleFloor))
                    lstTargetSleeve.Add(titleFloor);

            // Sorts the picked elements by kind. Link instances are skipped, pipes go to lstPipes,
            // family instances to lstFamilyInstances, and ducts to one of three lists by connector
            // profile. A duct whose profile is none of round, rectangular or oval lands in no list
            // and gets no sleeve.
            foreach (Element element in lstElement.ToList())
            {
                Type element_type = element.GetType();

                if (typeof(RevitLinkInstance) == element_type)
                {
                    continue;
                }

                if (element is Pipe pipe0)
                {
                    List<Face> faces= WELBENO.Utils.Util.GetFaces(element).ToList();
                    lstPipes.Add(element as Pipe);

                    if (!bPipe)
                    {
                        if (!lstTargetInsulation.Contains(pipeKey))
                            lstTargetInsulation.Add(pipeKey);

                        bPipe = true;
                    }
                }             

                else if (element is FamilyInstance fi)
                {
                    FamilyInstance fit = element as FamilyInstance;
                    lstFamilyInstances.Add(fit);
                }

                else if (element is Autodesk.Revit.DB.Mechanical.Duct duct)
                {
                    Duct revitDuct = element as Autodesk.Revit.DB.Mechanical.Duct;

                    double ductDiameter = 0;
                    double ductWidth = 0;
                    double ductHeight = 0;

                    // The profile comes from the duct through the GetShape helper and decides
                    // which sleeve family the duct later receives.
                    ConnectorProfileType ductShape = WELBENO.Utils.Util.GetShape(revitDuct);

                    if (ductShape == ConnectorProfileType.Round)
                    {
                        ductDiameter = revitDuct.Diameter;
                        lstRoundDucts.Add(revitDuct);

                        if (!lstTargetInsulation.Contains(cdKey))
                            lstTargetInsulation.Add(cdKey);
                    }
                    else if (ductShape == ConnectorProfileType.Rectangular)
                    {
                        ductWidth = revitDuct.Width;
                        ductHeight = revitDuct.Height;
                        lstRectDucts.Add(revitDuct);

                        if (!lstTargetInsulation.Contains(rdKey))
                            lstTargetInsulation.Add(rdKey);
                    }
                    else if (ductShape == ConnectorProfileType.Oval)
                    {
                        lstOvalDucts.Add(revitDuct);

                        if (!lstTargetInsulation.Contains(odKey))
                            lstTargetInsulation.Add(odKey);
                    }
                }
            }

            // Loads the saved table before reconciliation. When the settings file is absent,
            // PipeData stays as it was built and the else branch below gives it one default
            // category.
            open();

            // Reconciliation in two passes: rows whose type name matches no current pipe (or duct)
            // type are gathered first, one per name, then that name is removed from every
            // category. Removing in a second pass keeps the lists from changing while the inner
            // loops enumerate them. For example, if categories A and B both hold a row for a pipe
            // type no longer in the document, A's row is gathered, B's is skipped as a duplicate
            // name, and Remove then runs for both A and B.
            if(PipeData.m_table.Count>0)
            {
                List<DataStorage> lstRemovePipeInsulType = new List<DataStorage>();
                List<DataStorage> lstRemoveDuctInsulType = new List<DataStorage>();
                //파이프배관재 타입이 유효
                foreach (KeyValuePair<string, Dictionary<string, List<DataStorage>>> tableRow in PipeData.GetTable())
                {
                    // Every category is expected to carry both a pipe and a duct list; the
                    // dictionary indexer throws when either key is missing.
                    foreach (DataStorage row in tableRow.Value["pipe"])//파이프용을 인식
                    {
                        if (pipeCollection.Find(x => x.Name == row.strType) == null)
                        {
                            if (lstRemovePipeInsulType.Find(z => z.strType == row.strType) == null)
                                lstRemovePipeInsulType.Add(row);
                        }
                    }
                }
                //덕트배관재 타입이 유효
                foreach (KeyValuePair<string, Dictionary<string, List<DataStorage>>> tableRow in PipeData.GetTable())
                {
                    foreach (DataStorage row in tableRow.Value["duct"])//덕트용을 인식
                    {
                        if (ductCollection.Find(x => x.Name == row.strType) == null)
                        {
                            if (lstRemoveDuctInsulType.Find(z => z.strType == row.strType) == null)
                                lstRemoveDuctInsulType.Add(row);
                        }
                    }
                }

                foreach (DataStorage del_row in lstRemovePipeInsulType)
                {
                    foreach (KeyValuePair<string, Dictionary<string, List<DataStorage>>> tableRow in PipeData.GetTable())
                    {
                        // Runs against each category, including those that never held the name;
                        // the second argument true selects the pipe list, matching the list
                        // scanned above.
                        PipeData.Remove(tableRow.Key, true, del_row.strType);
                    }
                }

                foreach (DataStorage del_row in lstRemoveDuctInsulType)
                {
                    foreach (KeyValuePair<string, Dictionary<string, List<DataStorage>>> tableRow in PipeData.GetTable())
                    {
                        PipeData.Remove(tableRow.Key, false, del_row.strType);
                    }
                }
            }
            else//데이터 테이블이 비어있다면
            {
                // An empty table gets one category named by this literal, so the First() calls
                // below and the registry fallback after the form always find a category.
                PipeData.AddCategory("기본");
            }
              
            // Rows to add, collected first so the table is not changed while the first category is
            // being searched.
            List<DataStorage> lstPipeType = new List<DataStorage>();
            List<DataStorage> lstDuctType = new List<DataStorage>();

            foreach (PipeType pipe in pipeCollection)
            {
                // Presence is checked only in the first category. A type found there is treated as
                // present in all; a missing type is later added to every category.
                if(PipeData.m_table.First().Value["pipe"].Find(x => x.strType == pipe.Name) == null)//PIPE
                {
                    // New pipe rows take the first pipe insulation type, a 25 mm lagging thickness
                    // and the new flag. Thickness is in millimetres, as the later MMToFeet
                    // conversions show.
                    DataStorage pipeType = new DataStorage(pipe.Name, firstPipeines, 25, true);

                    // One bore entry per segment size of this pipe type, each with thickness 25.
                    List<double> sizeList = WELBENO.Utils.Util.GetPipeSegmentSizes(doc, pipe.Name);
                    foreach (double size in sizeList)
                    {
                        // Segment sizes are cast to int, so a fractional size in mm is truncated,
                        // for example 15.9 becomes 15. SetInsulation later matches bore entries by
                        // the outer diameter cut the same way.
                        pipeType.BoreList.Add(new PipeDiameterOfThickness(WELBENO.Utils.Unit.WholeMM(size), 25));
                    }

                    lstPipeType.Add(pipeType);
                }
            }

            foreach (DuctType duct in ductCollection)
            {
                if (PipeData.m_table.First().Value["duct"].Find(x => x.strType == duct.Name) == null)//DUCT
                {
                    // New duct rows take the first duct insulation type, 25 mm and the new flag.
                    lstDuctType.Add(new DataStorage(duct.Name, firstDuctines, 25, true));
                }
            }
            
            // PipeData.Add receives only the row's scalar fields, so each category's new row gets
            // its own bore list rebuilt from the segment sizes, with the row thickness cut to int;
            // Find fetches the row just added. With the default 25 mm, a type with sizes 15, 20
            // and 25 gets three entries of thickness 25 in every category.
            foreach (DataStorage type in lstPipeType)
            {
                foreach (KeyValuePair<string, Dictionary<string, List<DataStorage>>> tableRow in PipeData.GetTable())
                {
                    PipeData.Add(tableRow.Key, true, type.strType, type.strLaggingType, type.dblLaggingThickness, type.bisNew);

                    List<double> sizeList = WELBENO.Utils.Util.GetPipeSegmentSizes(doc, type.strType);
                    foreach (double size in sizeList)
                    {
                        PipeData.Find(tableRow.Key, true, type.strType).BoreList.Add(new PipeDiameterOfThickness(WELBENO.Utils.Unit.WholeMM(size), (int)type.dblLaggingThickness));
                    }
                }
            }

            // Added to every category with the same values. Duct rows carry no bore list, since
            // duct insulation thickness is taken from the row itself.
            foreach (DataStorage type in lstDuctType)
            {
                foreach (KeyValuePair<string, Dictionary<string, List<DataStorage>>> tableRow in PipeData.GetTable())
                {
                    PipeData.Add(tableRow.Key, false, type.strType, type.strLaggingType, type.dblLaggingThickness, type.bisNew);
                }
            }
             
            // The form can change the target lists and the settings table; its results are read
            // back only when bConfirmed is true, and closing it any other way ends the command without
            // changes.
            FormSleeve form = new FormSleeve(lstTargetInsulation, lstTargetSleeve, PipeData);
            // Relabels one of the form's captions before it is shown.
            form.label3.Text = "슬리브 대상";
            form.ShowDialog();

            // Closing the form without confirming returns Succeeded with the family transaction
            // already committed; no insulation or sleeve is touched.
            if (!form.bConfirmed)
            {
                return Result.Succeeded;
            }

            // The chosen option selects one of two literal install-type values, written to each
            // sleeve's install-type parameter.
            if (form.bPenetrate())
                strSleeveType = "관통형";
            else
                strSleeveType = "성형";

            // bInsulation decides whether the insulation transaction runs and whether the
            // placement loops look at insulation at all. The other flags go to fields because
            // SetInsulation reads them.
            bool bInsulation = form.Insulation;
            bApplyPipe = form.bApplyPipe;
            bApplyDuct = form.bApplyDuct;
            bKeepInsulation = form.bKeepInsulation;

            // Gaps are entered in millimetres and held in feet, Revit's internal length unit; 25
            // mm becomes about 0.082 ft.
            double dblPipeSleeveGapValue =WELBENO.Utils.Unit.MMToFeet(form.dPipeOffsetValue);
            double dblDuctSleeveGapValue =WELBENO.Utils.Unit.MMToFeet(form.dDuctOffsetValue);

            // The form's edited lists replace the ones built above; lstTargetSleeve decides below
            // whether the wall block and the floor block run.
            lstTargetInsulation = form.lstInsulationTargets;
            lstTargetSleeve = form.lstSleeveTargets;

            // The setting holds a category name. It selects which table category's rows supply the
            // forced insulation, both in SetInsulation and in the placement loops.
            string ForcedOpeningInsulationType = WELBENO.Utils.Reg.getReg("welbenoInsulationDefaultType");
            // An empty or unknown category falls back to the table's first one, written back so
            // SetInsulation reads the same.
            if (!PipeData.m_table.ContainsKey(ForcedOpeningInsulationType))
            {
                ForcedOpeningInsulationType = PipeData.m_table.First().Key;
                WELBENO.Utils.Reg.setReg("welbenoInsulationDefaultType", ForcedOpeningInsulationType);
            }
            // Insulation is applied in its own committed transaction before placement, so
            // GetInsulationThickness in the placement loops sees the insulation as SetInsulation
            // left it.
            if (bInsulation)
            {
                using (Transaction tx = new Transaction(doc))
                {
                    tx.Start("Insulation");

                    // Pipes, ducts and family instances all go to SetInsulation, which branches by
                    // kind itself; link instances and other element kinds are passed over.
                    foreach (Element tempElement in lstElement.ToList())
                    {
                        Type element_type = tempElement.GetType();

                        if (typeof(RevitLinkInstance) == element_type)
                        {
                            continue;
                        }

                        if (tempElement is Pipe pipe)
                        {
                            SetInsulation(tempElement);
                        }
                        else if (tempElement is Duct duct1)
                        {
                            SetInsulation(tempElement);
                        }
                        else if (tempElement is FamilyInstance fi)
                        {
                            SetInsulation(tempElement);
                        }
                    }
                    tx.Commit();
                }
            }          

            // Every sleeve of the command is placed in this one transaction. Each early return
            // inside commits it first, so sleeves placed before that point are kept.
            using (Transaction tx = new Transaction(doc))
            {
                tx.Start("Place a New Sleeve Instance");

                // Each linked wall is tested against every run of each kind, so a run crossing
                // several walls gets one sleeve per wall it hits.
                if (m_walls.Count > 0)
                {
                    if (lstTargetSleeve.Contains(titleWall))
                    {
                        foreach (Wall wall in m_walls)
                        {
                            List<Face> faces = new List<Face>();

                            Reference linkFaceRef = null;
                            LocationCurve wallLoc = wall.Location as LocationCurve;

                            // The owning link instance comes from rliRefFace, filled when the wall
                            // was collected.
                            RevitLinkInstance linkInstance = rliRefFace[wall] as RevitLinkInstance;

                            //Revit Link에 있는 Wall 좌표를 현재 프로젝트좌표로 옮겨서 사용
                            Curve curve = wallLoc.Curve.CreateTransformed(linkInstance.GetTransform());

                            // Wall end points are now in host coordinates, so wallDirection, the
                            // host-space direction along the wall, can serve as the reference
                            // direction for every sleeve placed in this wall.
                            XYZ wallStart = curve.GetEndPoint(0);
                            XYZ wallEnd = curve.GetEndPoint(1);

                            XYZ wallDirection = (wallEnd - wallStart).Normalize();

                            XYZ wallOrientation = wallDirection.CrossProduct(XYZ.BasisZ);

                            double dblThickness = 0;

                            // Shared by the four run loops below and overwritten by each
                            // GetStartEndPoint call.
                            XYZ start_pnt = null;
                            XYZ end_pnt = null;

                            // Each run kind has its own try block, so an exception ends only that
                            // kind's loop for this wall, and the other kinds still run. The pipe
                            // block's catch discards the exception without output.
                            try
                            {
                                foreach (Pipe pipe0 in lstPipes)
                                {
                                    // GetStartEndPoint returns false when the run's end points
                                    // cannot be found, and that pipe is skipped.
                                    if (!WELBENO.Utils.Util.GetStartEndPoint(pipe0, ref start_pnt, ref end_pnt))
                                    {
                                        continue;
                                    }

                                    // The run's line is moved into the link's coordinates with the
                                    // inverse link transform, so it can be intersected with the
                                    // wall's faces, which are in link coordinates. Hits are mapped
                                    // back with the forward transform. A transformed bound line is
                                    // still a Line, which the cast relies on.
                                    Line c_pipe = (Line)Line.CreateBound(start_pnt, end_pnt).CreateTransformed(linkInstance.GetTransform().Inverse);
                                    XYZ direction = (end_pnt - start_pnt).Normalize();

                                    PlanarFace face = null;

                                    // Called per run rather than per wall because the face is
                                    // chosen by nearness to the run's start point. It returns the
                                    // link reference of the nearest side face, that face, and the
                                    // face-to-face thickness, or a null face when the probe
                                    // misses.
                                    GetLinkedWallReferenceFace(linkInstance, wall, c_pipe, out linkFaceRef, out face, out dblThickness);

                                    double insulThickness = 0;

                                    // Insulation thickness in feet. It starts as the run's
                                    // existing insulation; the forced row's thickness replaces it
                                    // when there is none or when existing insulation is not kept.
                                    // For example, with existing 0.1 ft insulation and keep on,
                                    // 0.1 ft is used; with keep off and a 40 mm row, about 0.131
                                    // ft. When bInsulation is off the value stays 0.
                                    if (bInsulation)//배관보온 체크시
                                    {
                                        insulThickness = GetInsulationThickness(pipe0);

                                        if (insulThickness <= 0 || !bKeepInsulation)//기존 보온재가 없을때, 강제용 타입 적용
                                        {
                                            // The forced row is looked up by pipe type name in the
                                            // chosen category; a missing row keeps whatever
                                            // thickness was found, possibly 0.
                                            DataStorage lagType = PipeData.Find(ForcedOpeningInsulationType, true, pipe0.PipeType.Name);
                                            if (lagType != null)
                                                insulThickness = WELBENO.Utils.Unit.MMToFeet(lagType.dblLaggingThickness);
                                        }
                                    }

                                    if (!bApplyPipe)
                                        insulThickness = 0;

                                    // Outer diameter in feet, written to the sleeve's Diameter
                                    // parameter; the sleeve's radius below is sized from the
                                    // nominal diameter instead.
                                    double pipeDia = pipe0.get_Parameter(BuiltInParameter.RBS_PIPE_OUTER_DIAMETER).AsDouble();

                                    XYZ intersectionPoint = null;

                                    if (face == null)
                                    {
                                        continue;
                                    }

                                    // Only the first intersection is used. The face is bounded, so
                                    // a run that misses the wall's side face yields no result and
                                    // the run is skipped.
                                    IntersectionResultArray intersectionResults = new IntersectionResultArray();

                                    // Curve와 면의 교차 확인
                                    face.Intersect(c_pipe, out intersectionResults);
                                    if (intersectionResults != null)
                                    {
                                        if (intersectionResults.Size > 0)
                                        {
                                            IntersectionResult pt = intersectionResults.get_Item(0);
                                            if (pt.XYZPoint != null)
                                                intersectionPoint = linkInstance.GetTransform().OfPoint(pt.XYZPoint);
                                        }
                                    }

                                    if (intersectionPoint == null)
                                    {
                                        continue;
                                    }

                                    // CreateOpening hosts the sleeve on the link face reference at
                                    // the host-space hit point, using the wall's direction as
                                    // reference; a null result skips all parameter setting.
                                    FamilyInstance openingPipe = openingCreator.CreateOpening(linkFaceRef, intersectionPoint, wallDirection);

                                    if (openingPipe != null)
                                    {
                                        // The sleeve family must define each of these parameter
                                        // names. LookupParameter returns null for a missing one,
                                        // and Set on it throws, which the catch below turns into
                                        // the end of the pipe loop for this wall.
                                        Parameter opDiaParam = openingPipe.LookupParameter("Diameter");
                                        Parameter opInsulThickParam = openingPipe.LookupParameter("InsulationThickness");
                                        Parameter opGapParam = openingPipe.LookupParameter("Gap");
                                        Parameter opThickParam = openingPipe.LookupParameter("Thickness");
                                        Parameter opRadiusParam = openingPipe.LookupParameter("Radius");

                                        Parameter opTypeParam = openingPipe.LookupParameter("Slv_Slv_Type");
                                        Parameter opLengthParam = openingPipe.LookupParameter("Slv_Slv_Length");
                                        Parameter opLevelParam = openingPipe.LookupParameter("Slv_Slv_Level");
                                        Parameter opInsTypetParam = openingPipe.LookupParameter("Slv_Slv_InstallType");

                                        double pipeNominalDia = pipe0.get_Parameter(BuiltInParameter.RBS_PIPE_DIAMETER_PARAM).AsDouble();

                                        // The level is found from the hit point's elevation, and
                                        // its name is written to the sleeve.
                                        Level pipeLevel = WELBENO.Utils.Util.GetLevel(doc, intersectionPoint.Z);

                                        opDiaParam.Set(pipeDia);
                                        opInsulThickParam.Set(insulThickness);
                                        opGapParam.Set(dblPipeSleeveGapValue);

                                        // Sleeve bore: nominal diameter plus insulation and gap on
                                        // both sides, in mm. It is rounded up to the smallest
                                        // segment size of the pipe type that is at least that big;
                                        // when none is, 50 mm is added instead. For example, 100
                                        // mm nominal, 25 mm insulation and a 10 mm gap give 170
                                        // mm; with sizes 150, 200 and 250 the sleeve takes 200 mm.
                                        // With no size at or above 170 it takes 220 mm.
                                        double dbltotalThick = WELBENO.Utils.Unit.FeetToMM(insulThickness * 2 + dblPipeSleeveGapValue * 2 + pipeNominalDia);

                                        List<double> sizeList = WELBENO.Utils.Util.GetPipeSegmentSizes(doc, pipe0.PipeType.Name);
                                        IEnumerable<double> query = sizeList.Where(n => n >= dbltotalThick);
                                        List<double> result = query.ToList();
                                        result.Sort();

                                        if (result.Count() == 0)
                                        {
                                            result.Add(dbltotalThick + 50);
                                        }

                                        // The radius parameter gets half the chosen size,
                                        // converted back to feet: 200 mm gives about 0.328 ft.
                                        opRadiusParam.Set(WELBENO.Utils.Unit.MMToFeet(result.First()) * 0.5);

                                        opTypeParam.Set(titleWall);
                                        // The length parameter gets the wall thickness in feet, as
                                        // the duct sleeves do.
                                        opLengthParam.Set(dblThickness);
                                        opLevelParam.Set(pipeLevel.Name);
                                        opInsTypetParam.Set(strSleeveType);

                                        // Thickness uses the measured face-to-face distance,
                                        // falling back to the wall type's width when the
                                        // measurement gave 0, as when the probe hit only one side
                                        // face; the length parameter gets the measured value
                                        // either way.
                                        if (dblThickness > 0)
                                            opThickParam.Set(dblThickness);
                                        else
                                            opThickParam.Set(wall.WallType.Width);
                                    }
                                }
                            }
                            catch (Exception)
                            {
                            }

                            try
                            {
                                // Rectangular ducts follow the pipe pattern, but the sleeve takes
                                // the duct's width and height unchanged, and a failed end-point
                                // lookup skips the duct.
                                foreach (Duct duct0 in lstRectDucts)
                                {
                                    if (!WELBENO.Utils.Util.GetStartEndPoint(duct0, ref start_pnt, ref end_pnt))
                                    {
                                        continue;
                                    }

                                    List<XYZ> pxyz = new List<XYZ>();
                                    Line c_duct = (Line)Line.CreateBound(start_pnt, end_pnt).CreateTransformed(linkInstance.GetTransform().Inverse);
                                    XYZ direction = (end_pnt - start_pnt).Normalize();
                                    PlanarFace face = null;
                                    GetLinkedWallReferenceFace(linkInstance, wall, c_duct, out linkFaceRef, out face, out dblThickness);
                                    double insulThickness = 0;
                                    if (bInsulation)//덕트보온 체크시
                                    {
                                        insulThickness = GetInsulationThickness(duct0);

                                        if (insulThickness <= 0 || !bKeepInsulation)//기존 보온재가 없을때, 강제용 타입 적용
                                        {
                                            DataStorage lagType = PipeData.Find(ForcedOpeningInsulationType, false, duct0.DuctType.Name);
                                            if (lagType != null)
                                                insulThickness = WELBENO.Utils.Unit.MMToFeet(lagType.dblLaggingThickness);
                                        }
                                    }
                                    if (!bApplyDuct)
                                        insulThickness = 0;

                                    XYZ intersectionPoint = null;

                                    if (face == null)
                                    {
                                        continue;
                                    }

                                    IntersectionResultArray intersectionResults = new IntersectionResultArray();
                                    // Curve와 면의 교차 확인
                                    face.Intersect(c_duct, out intersectionResults);

                                    if (intersectionResults != null)
                                    {
                                        if (intersectionResults.Size > 0)
                                        {
                                            IntersectionResult pt = intersectionResults.get_Item(0);
                                            if (pt.XYZPoint != null)
                                                intersectionPoint = linkInstance.GetTransform().OfPoint(pt.XYZPoint);
                                        }
                                    }

                                    // Width and height are the duct's own dimensions in feet;
                                    // insulation and gap go to their own sleeve parameters rather
                                    // than being added here.
                                    double dimWidth = duct0.Width;
                                    double dimHeight = duct0.Height;
                                    double dimRadius = 0.5 * dimWidth;

                                    if (intersectionPoint == null)
                                    {
                                        continue;
                                    }

                                    // A null result is skipped. On a created sleeve the type,
                                    // level and install type are set before the check that guards
                                    // the size parameters.
                                    FamilyInstance openingDur = rectOpeningCreator.CreateOpening(linkFaceRef, intersectionPoint, wallDirection);

                                    if (openingDur != null)
                                    {
                                        Parameter opWidthParam = openingDur.LookupParameter("Width");
                                        Parameter opHeightParam = openingDur.LookupParameter("Height");
                                        Parameter opInsulThickParam = openingDur.LookupParameter("InsulationThickness");
                                        Parameter opGapParam = openingDur.LookupParameter("Gap");
                                        Parameter opThickParam = openingDur.LookupParameter("Thickness");

                                        Parameter opTypeParam = openingDur.LookupParameter("Slv_Slv_Type");
                                        Parameter opLengthParam = openingDur.LookupParameter("Slv_Slv_Length");
                                        Parameter opLevelParam = openingDur.LookupParameter("Slv_Slv_Level");
                                        Parameter opInsTypetParam = openingDur.LookupParameter("Slv_Slv_InstallType");

                                        Level levelFromZ = WELBENO.Utils.Util.GetLevel(doc, intersectionPoint.Z);

                                        opTypeParam.Set(titleWall);
                                        opLevelParam.Set(levelFromZ.Name);
                                        opInsTypetParam.Set(strSleeveType);

                                        if (opWidthParam != null && opHeightParam != null && opGapParam != null)
                                        {
                                            opWidthParam.Set(dimWidth);
                                            opHeightParam.Set(dimHeight);
                                            opInsulThickParam.Set(insulThickness);
                                            // Ducts store the gap net of insulation: a 50 mm gap
                                            // with 25 mm insulation sets 25 mm, and insulation
                                            // thicker than the gap gives a negative value.
                                            opGapParam.Set(dblDuctSleeveGapValue - insulThickness);

                                            if (dblThickness > 0)
                                                opThickParam.Set(dblThickness);
                                            else
                                                opThickParam.Set(wall.WallType.Width);

                                            // Inside the check above, so a sleeve family lacking
                                            // width, height or gap gets no length or thickness
                                            // either.
                                            opLengthParam.Set(dblThickness);
                                        }
                                    }
                                    pxyz.Clear();
                                }
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(ex.Message);
                            }

                            try
                            {
                                // Round ducts are sized by the duct's diameter with the same net
                                // gap rule.
                                foreach (Duct duct0 in lstRoundDucts)
                                {
                                    if (!WELBENO.Utils.Util.GetStartEndPoint(duct0, ref start_pnt, ref end_pnt))
                                    {
                                        // A failed end-point lookup here commits the transaction
                                        // and ends the command with Succeeded, so no later duct,
                                        // wall or floor is processed; the pipe and rectangular
                                        // loops skip the run instead.
                                        tx.Commit();
                                        return Result.Succeeded;
                                    }

                                    List<IntersectionResult> lstIR = new List<IntersectionResult>();
                                    List<XYZ> pxyz = new List<XYZ>();
                                    Line c_duct = (Line)Line.CreateBound(start_pnt, end_pnt).CreateTransformed(linkInstance.GetTransform().Inverse);
                                    XYZ direction = (end_pnt - start_pnt).Normalize();

                                    PlanarFace face = null;

                                    GetLinkedWallReferenceFace(linkInstance, wall, c_duct, out linkFaceRef, out face, out dblThickness);

                                    double insulThickness = 0;

                                    if (bInsulation)//덕트보온 체크시
                                    {
                                        insulThickness = GetInsulationThickness(duct0);

                                        if (insulThickness <= 0 || !bKeepInsulation)//기존 보온재가 없을때, 강제용 타입 적용
                                        {
                                            DataStorage lagType = PipeData.Find(ForcedOpeningInsulationType, false, duct0.DuctType.Name);
                                            if (lagType != null)
                                                insulThickness = WELBENO.Utils.Unit.MMToFeet(lagType.dblLaggingThickness);
                                        }
                                    }

                                    if (!bApplyDuct)
                                        insulThickness = 0;

                                    XYZ intersectionPoint = null;

                                    if (face == null)
                                    {
                                        continue;
                                    }

                                    IntersectionResultArray intersectionResults = new IntersectionResultArray();
                                    // Curve와 면의 교차 확인
                                    face.Intersect(c_duct, out intersectionResults);

                                    if (intersectionResults != null)
                                    {
                                        if (intersectionResults.Size > 0)
                                        {
                                            IntersectionResult pt = intersectionResults.get_Item(0);
                                            if (pt.XYZPoint != null)
                                                intersectionPoint = linkInstance.GetTransform().OfPoint(pt.XYZPoint);
                                        }
                                    }

                                    double dblDiameter = duct0.Diameter;
                                    // odDiamter is an outer radius in feet: half the diameter plus
                                    // insulation and gap. A 0.8 ft duct with 0.08 ft insulation
                                    // and a 0.1 ft gap gives 0.58 ft.
                                    double odDiamter = dblDiameter * factorWallOffset + insulThickness + dblDuctSleeveGapValue;

                                    if (intersectionPoint == null)
                                    {
                                        continue;
                                    }

                                    // Any exception from here to the end of the iteration is
                                    // caught below and ends the round-duct loop for this wall; the
                                    // remaining kinds still run.
                                    FamilyInstance openingDur = circleOpeningCreator.CreateOpening(linkFaceRef, intersectionPoint, wallDirection);

                                    Parameter opDiaParam = openingDur.LookupParameter("Diameter");
                                    Parameter opInsulThickParam = openingDur.LookupParameter("InsulationThickness");
                                    Parameter opGapParam = openingDur.LookupParameter("Gap");
                                    Parameter opThickParam = openingDur.LookupParameter("Thickness");

                                    Parameter opTypeParam = openingDur.LookupParameter("Slv_Slv_Type");
                                    Parameter opLengthParam = openingDur.LookupParameter("Slv_Slv_Length");
                                    Parameter opLevelParam = openingDur.LookupParameter("Slv_Slv_Level");
                                    Parameter opInsTypetParam = openingDur.LookupParameter("Slv_Slv_InstallType");

                                    Level levelFromZ = WELBENO.Utils.Util.GetLevel(doc, intersectionPoint.Z);

                                    opDiaParam.Set(dblDiameter);
                                    opInsulThickParam.Set(insulThickness);
                                    opGapParam.Set(dblDuctSleeveGapValue - insulThickness);

                                    if (dblThickness > 0)
                                        opThickParam.Set(dblThickness);
                                    else
                                        opThickParam.Set(wall.WallType.Width);

                                    opTypeParam.Set(titleWall);
                                    opLengthParam.Set(dblThickness);
                                    opLevelParam.Set(levelFromZ.Name);
                                    opInsTypetParam.Set(strSleeveType);
                                }
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(ex.Message);
                            }


                            try
                            {
                                // Oval ducts: the sleeve takes the duct's width and height as its
                                // axes, and a failed end-point lookup ends the command as in the
                                // round loop.
                                foreach (Duct duct0 in lstOvalDucts)
                                {
                                    if (!WELBENO.Utils.Util.GetStartEndPoint(duct0, ref start_pnt, ref end_pnt))
                                    {
                                        tx.Commit();
                                        return Result.Succeeded;
                                    }

                                    List<XYZ> pxyz = new List<XYZ>();
                                    Line c_duct = (Line)Line.CreateBound(start_pnt, end_pnt).CreateTransformed(linkInstance.GetTransform().Inverse);
                                    XYZ direction = (end_pnt - start_pnt).Normalize();

                                    PlanarFace face = null;

                                    GetLinkedWallReferenceFace(linkInstance, wall, c_duct, out linkFaceRef, out face, out dblThickness);

                                    double insulThickness = 0;

                                    if (bInsulation)//덕트보온 체크시
                                    {
                                        insulThickness = GetInsulationThickness(duct0);

                                        if (insulThickness <= 0 || !bKeepInsulation)//기존 보온재가 없을때, 강제용 타입 적용
                                        {
                                            DataStorage lagType = PipeData.Find(ForcedOpeningInsulationType, false, duct0.DuctType.Name);
                                            if (lagType != null)
                                                insulThickness = WELBENO.Utils.Unit.MMToFeet(lagType.dblLaggingThickness);
                                        }
                                    }

                                    if (!bApplyDuct)
                                        insulThickness = 0;

                                    XYZ intersectionPoint = null;

                                    if (face == null)
                                    {
                                        continue;
                                    }

                                    IntersectionResultArray intersectionResults = new IntersectionResultArray();
                                    // Curve와 면의 교차 확인
                                    face.Intersect(c_duct, out intersectionResults);
                                    if (intersectionResults != null)
                                    {
                                        if (intersectionResults.Size > 0)
                                        {
                                            IntersectionResult pt = intersectionResults.get_Item(0);
                                            if (pt.XYZPoint != null)
                                                intersectionPoint = linkInstance.GetTransform().OfPoint(pt.XYZPoint);
                                        }
                                    }

                                    if (intersectionPoint == null)
                                    {
                                        continue;
                                    }

                                    // The oval's two axes are the duct's width and height in feet,
                                    // written unchanged; insulation and the net gap go to their
                                    // own parameters.
                                    double dblAxisWidth = duct0.Width;
                                    double dblAxisHeight = duct0.Height;

                                    FamilyInstance openingDur = ovalOpeningCreator.CreateOpening(linkFaceRef, intersectionPoint, wallDirection);

                                    Parameter opWidthParam = openingDur.LookupParameter("Width");
                                    Parameter opHeightParam = openingDur.LookupParameter("Height");
                                    Parameter opInsulThickParam = openingDur.LookupParameter("InsulationThickness");
                                    Parameter opGapParam = openingDur.LookupParameter("Gap");
                                    Parameter opThickParam = openingDur.LookupParameter("Thickness");

                                    Parameter opTypeParam = openingDur.LookupParameter("Slv_Slv_Type");
                                    Parameter opLengthParam = openingDur.LookupParameter("Slv_Slv_Length");
                                    Parameter opLevelParam = openingDur.LookupParameter("Slv_Slv_Level");
                                    Parameter opInsTypetParam = openingDur.LookupParameter("Slv_Slv_InstallType");

                                    Level levelFromZ = WELBENO.Utils.Util.GetLevel(doc, intersectionPoint.Z);

                                    opWidthParam.Set(dblAxisWidth);
                                    opHeightParam.Set(dblAxisHeight);
                                    opInsulThickParam.Set(insulThickness);
                                    opGapParam.Set(dblDuctSleeveGapValue - insulThickness);

                                    if (dblThickness > 0)
                                        opThickParam.Set(dblThickness);
                                    else
                                        opThickParam.Set(wall.WallType.Width);

                                    opTypeParam.Set(titleWall);
                                    opLengthParam.Set(dblThickness);
                                    opLevelParam.Set(levelFromZ.Name);
                                    opInsTypetParam.Set(strSleeveType);
                                }
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(ex.Message);
                            }                            
                        }
                    }
                }

                // Floors use one reference face per floor, found once before the runs are tested,
                // because that face is chosen from the floor's own geometry rather than from any
                // run.
                if (m_floors.Count > 0)
                {
                    if (lstTargetSleeve.Contains(titleFloor))
                    {
                        foreach (Floor floor in m_floors)
                        {
                            Reference linkFaceRef = null;

                            // Floors with no recorded link instance are skipped.
                            RevitLinkInstance linkInstance = rliRefFace[floor] as RevitLinkInstance;

                            if (linkInstance == null)
                            {
                                continue;
                            }

                            double dblThickness = 0;

                            PlanarFace face = null;

                            // Returns the link reference and geometry of the floor's top
                            // horizontal face and the slab thickness. A null face, as when the
                            // probe from the floor's bounding-box centre hits nothing, skips the
                            // floor.
                            GetLinkedFloorReferenceFace(linkInstance, floor, out linkFaceRef, out face, out dblThickness);

                            XYZ start_pnt = null;
                            XYZ end_pnt = null;

                            if (face == null)
                            {
                                continue;
                            }

                            // One try covers all four run kinds for this floor, so an exception in
                            // any loop ends the rest of that floor's runs; later floors are still
                            // processed.
                            try
                            {
                            foreach (Pipe pipe0 in lstPipes)
                            {
                                // A failed end-point lookup for a pipe commits and ends the
                                // command, as in the round and oval duct loops.
                                if (!WELBENO.Utils.Util.GetStartEndPoint(pipe0, ref start_pnt, ref end_pnt))
                                {
                                    tx.Commit();
                                    return Result.Succeeded;
                                }

                                double insulThickness = 0;

                                if (bInsulation)//배관보온 체크시
                                {
                                    insulThickness = GetInsulationThickness(pipe0);

                                    if (insulThickness <= 0 || !bKeepInsulation)//기존 보온재가 없을때, 강제용 타입 적용
                                    {
                                        DataStorage lagType = PipeData.Find(ForcedOpeningInsulationType, true, pipe0.PipeType.Name);
                                        if (lagType != null)
                                            insulThickness = WELBENO.Utils.Unit.MMToFeet(lagType.dblLaggingThickness);
                                    }
                                }

                                if (!bApplyPipe)
                                    insulThickness = 0;

                                // Moved into link coordinates to meet the floor face, as in the
                                // wall loop; a run that misses the top face's bounded region gets
                                // no sleeve.
                                Line c_pipe = (Line)Line.CreateBound(start_pnt, end_pnt).CreateTransformed(linkInstance.GetTransform().Inverse);

                                XYZ intersectionPoint = null;

                                IntersectionResultArray intersectionResults = new IntersectionResultArray();
                                // Curve와 면의 교차 확인
                                face.Intersect(c_pipe, out intersectionResults);
                                if (intersectionResults != null)
                                {
                                    if (intersectionResults.Size > 0)
                                    {
                                        IntersectionResult pt = intersectionResults.get_Item(0);
                                        if (pt.XYZPoint != null)
                                            intersectionPoint = linkInstance.GetTransform().OfPoint(pt.XYZPoint);
                                    }
                                }

                                if (intersectionPoint == null)
                                {                                   
                                    continue;
                                }
                                double pipeDia = pipe0.Diameter;
                                double pipeOuterDia = pipe0.get_Parameter(BuiltInParameter.RBS_PIPE_OUTER_DIAMETER).AsDouble();

                                // Floor sleeves for pipes and round ducts use world X as the
                                // reference direction, whereas rectangular and oval duct sleeves
                                // take theirs from the duct's connector.
                                FamilyInstance openingPipe = openingCreator.CreateOpening(linkFaceRef, intersectionPoint, XYZ.BasisX);

                                Parameter opDiaParam = openingPipe.LookupParameter("Diameter");
                                Parameter opInsulThickParam = openingPipe.LookupParameter("InsulationThickness");
                                Parameter opGapParam = openingPipe.LookupParameter("Gap");
                                Parameter opThickParam = openingPipe.LookupParameter("Thickness");
                                Parameter opRadiusParam = openingPipe.LookupParameter("Radius");

                                Parameter opTypeParam = openingPipe.LookupParameter("Slv_Slv_Type");
                                Parameter opLengthParam = openingPipe.LookupParameter("Slv_Slv_Length");
                                Parameter opLevelParam = openingPipe.LookupParameter("Slv_Slv_Level");
                                Parameter opInsTypetParam = openingPipe.LookupParameter("Slv_Slv_InstallType");

                                Level levelFromZ = WELBENO.Utils.Util.GetLevel(doc, intersectionPoint.Z);

                                opTypeParam.SetValueString("Floor");
                                opLevelParam.Set(levelFromZ.Name);
                                opInsTypetParam.Set(strSleeveType);

                                opDiaParam.Set(pipeOuterDia);
                                opInsulThickParam.Set(insulThickness);
                                opGapParam.Set(dblPipeSleeveGapValue);

                                // When the slab thickness could not be measured, the floor type's
                                // default thickness parameter supplies the sleeve thickness; the
                                // length parameter below still gets the measured value, 0 in that
                                // case.
                                if (dblThickness == 0)
                                {
                                    Parameter opFloorThicknessParam = floor.FloorType.get_Parameter(BuiltInParameter.FLOOR_ATTR_DEFAULT_THICKNESS_PARAM);
                                    opThickParam.Set(opFloorThicknessParam.AsDouble());
                                }
                                else
                                    opThickParam.Set(dblThickness);

                                // Same sizing as the wall loop, except that it starts from
                                // pipe0.Diameter rather than the nominal diameter parameter. A 100
                                // mm diameter with 25 mm insulation and a 10 mm gap gives 170 mm,
                                // rounded up to the next segment size or raised by 50 mm.
                                double dbltotalThick = WELBENO.Utils.Unit.FeetToMM(insulThickness * 2 + dblPipeSleeveGapValue * 2 + pipeDia);

                                List<double> sizeList = WELBENO.Utils.Util.GetPipeSegmentSizes(doc, pipe0.PipeType.Name);
                                IEnumerable<double> query = sizeList.Where(n => n >= dbltotalThick);
                                List<double> result = query.ToList();
                                result.Sort();

                                if (result.Count() == 0)
                                {
                                    result.Add(dbltotalThick + 50);
                                }

                                // Radius is half the chosen size in feet, as in the wall loop.
                                opRadiusParam.Set(WELBENO.Utils.Unit.MMToFeet(result.First()) * 0.5);
                                opLengthParam.Set(dblThickness);
                            }

                                // Rectangular ducts through floors: a failed end-point lookup
                                // skips the duct.
                                foreach (Duct duct0 in lstRectDucts)
                                {
                                    if (!WELBENO.Utils.Util.GetStartEndPoint(duct0, ref start_pnt, ref end_pnt))
                                    {
                                        continue;
                                    }

                                    double insulThickness = 0;

                                    if (bInsulation)//덕트보온 체크시
                                    {
                                        insulThickness = GetInsulationThickness(duct0);

                                        if (insulThickness <= 0 || !bKeepInsulation)//기존 보온재가 없을때, 강제용 타입 적용
                                        {
                                            DataStorage lagType = PipeData.Find(ForcedOpeningInsulationType, false, duct0.DuctType.Name);
                                            if (lagType != null)
                                                insulThickness = WELBENO.Utils.Unit.MMToFeet(lagType.dblLaggingThickness);
                                        }
                                    }

                                    if (!bApplyDuct)
                                        insulThickness = 0;

                                    List<XYZ> pxyz = new List<XYZ>();
                                    Line c_duct = (Line)Line.CreateBound(start_pnt, end_pnt).CreateTransformed(linkInstance.GetTransform().Inverse);
                                    XYZ direction = (end_pnt - start_pnt).Normalize();

                                    XYZ intersectionPoint = null;

                                    IntersectionResultArray intersectionResults = new IntersectionResultArray();
                                    // Curve와 면의 교차 확인
                                    face.Intersect(c_duct, out intersectionResults);
                                    if (intersectionResults != null)
                                    {
                                        if (intersectionResults.Size > 0)
                                        {
                                            IntersectionResult pt = intersectionResults.get_Item(0);
                                            if (pt.XYZPoint != null)
                                                intersectionPoint = linkInstance.GetTransform().OfPoint(pt.XYZPoint);
                                        }
                                    }

                                    double dimWidth = duct0.Width;
                                    double dimHeight = duct0.Height;
                                    double dimRadius = 0.5 * dimWidth;

                                    if (intersectionPoint == null)
                                    {
                                        continue;
                                    }

                                    // Rectangular and oval floor sleeves are oriented by the X
                                    // axis of the duct's first connector in enumeration order, so
                                    // the sleeve follows the duct's rotation about its own axis.
                                    // Without a connector manager, world X is used.
                                    ConnectorManager cm = WELBENO.Utils.Util.GetConnectorManager(duct0);
                                    XYZ refDirection = XYZ.BasisX;

                                    if (cm != null)
                                    {
                                        foreach (Connector con in cm.Connectors)
                                        {
                                            // Only the first connector is read; the loop breaks at
                                            // once.
                                            refDirection = con.CoordinateSystem.BasisX;
                                            break;
                                        }
                                    }

                                    FamilyInstance openingDur = rectOpeningCreator.CreateOpening(linkFaceRef, intersectionPoint, refDirection);

                                    if (openingDur != null)
                                    {
                                        Parameter opWidthParam = openingDur.LookupParameter("Width");
                                        Parameter opHeightParam = openingDur.LookupParameter("Height");
                                        Parameter opInsulThickParam = openingDur.LookupParameter("InsulationThickness");
                                        Parameter opGapParam = openingDur.LookupParameter("Gap");
                                        Parameter opThickParam = openingDur.LookupParameter("Thickness");

                                        Parameter opTypeParam = openingDur.LookupParameter("Slv_Slv_Type");
                                        Parameter opLengthParam = openingDur.LookupParameter("Slv_Slv_Length");
                                        Parameter opLevelParam = openingDur.LookupParameter("Slv_Slv_Level");
                                        Parameter opInsTypetParam = openingDur.LookupParameter("Slv_Slv_InstallType");

                                        Level levelFromZ = WELBENO.Utils.Util.GetLevel(doc, intersectionPoint.Z);

                                        opTypeParam.Set("Floor");
                                        opLevelParam.Set(levelFromZ.Name);
                                        opInsTypetParam.Set(strSleeveType);

                                        if (opWidthParam != null && opHeightParam != null && opGapParam != null)
                                        {
                                            opWidthParam.Set(dimWidth);
                                            opHeightParam.Set(dimHeight);
                                            opInsulThickParam.Set(insulThickness);
                                            opGapParam.Set(dblDuctSleeveGapValue - insulThickness);

                                            // Measured thickness sets both thickness and length.
                                            // When it is 0, the floor type's default thickness is
                                            // used, and the length is left as the family sets it.
                                            if (dblThickness == 0)
                                            {
                                                Parameter opFloorThicknessParam = floor.FloorType.get_Parameter(BuiltInParameter.FLOOR_ATTR_DEFAULT_THICKNESS_PARAM);
                                                opThickParam.Set(opFloorThicknessParam.AsDouble());
                                            }
                                            else
                                            {
                                                opThickParam.Set(dblThickness);
                                                opLengthParam.Set(dblThickness);
                                            }
                                        }
                                    }
                                    pxyz.Clear();
                                }

                                // Round ducts through floors are sized from the diameter with the
                                // net gap; a failed end-point lookup ends the command.
                                foreach (Duct duct0 in lstRoundDucts)
                                {
                                    if (!WELBENO.Utils.Util.GetStartEndPoint(duct0, ref start_pnt, ref end_pnt))
                                    {
                                        tx.Commit();
                                        return Result.Succeeded;
                                    }

                                    double insulThickness = 0;

                                    if (bInsulation)//덕트보온 체크시
                                    {
                                        insulThickness = GetInsulationThickness(duct0);

                                        if (insulThickness <= 0 || !bKeepInsulation)//기존 보온재가 없을때, 강제용 타입 적용
                                        {
                                            DataStorage lagType = PipeData.Find(ForcedOpeningInsulationType, false, duct0.DuctType.Name);
                                            if (lagType != null)
                                                insulThickness = WELBENO.Utils.Unit.MMToFeet(lagType.dblLaggingThickness);
                                        }
                                    }

                                    if (!bApplyDuct)
                                        insulThickness = 0;

                                    List<IntersectionResult> lstIR = new List<IntersectionResult>();
                                    List<XYZ> pxyz = new List<XYZ>();
                                    Line c_duct = (Line)Line.CreateBound(start_pnt, end_pnt).CreateTransformed(linkInstance.GetTransform().Inverse);
                                    XYZ direction = (end_pnt - start_pnt).Normalize();

                                    XYZ intersectionPoint = null;

                                    IntersectionResultArray intersectionResults = new IntersectionResultArray();
                                    // Curve와 면의 교차 확인
                                    face.Intersect(c_duct, out intersectionResults);

                                    if (intersectionResults != null)
                                    {
                                        if (intersectionResults.Size > 0)
                                        {
                                            IntersectionResult pt = intersectionResults.get_Item(0);
                                            if (pt.XYZPoint != null)
                                                intersectionPoint = linkInstance.GetTransform().OfPoint(pt.XYZPoint);
                                        }
                                    }

                                    double dblDiameter = duct0.Diameter;
                                    // Same outer radius as in the wall loop.
                                    double odDiamter = dblDiameter * factorWallOffset + insulThickness + dblDuctSleeveGapValue;

                                    if (intersectionPoint == null)
                                    {
                                        continue;
                                    }

                                    FamilyInstance openingDur = circleOpeningCreator.CreateOpening(linkFaceRef, intersectionPoint, XYZ.BasisX);

                                    Parameter opDiaParam = openingDur.LookupParameter("Diameter");
                                    Parameter opInsulThickParam = openingDur.LookupParameter("InsulationThickness");
                                    Parameter opGapParam = openingDur.LookupParameter("Gap");
                                    Parameter opThickParam = openingDur.LookupParameter("Thickness");

                                    Parameter opTypeParam = openingDur.LookupParameter("Slv_Slv_Type");
                                    Parameter opLengthParam = openingDur.LookupParameter("Slv_Slv_Length");
                                    Parameter opLevelParam = openingDur.LookupParameter("Slv_Slv_Level");
                                    Parameter opInsTypetParam = openingDur.LookupParameter("Slv_Slv_InstallType");

                                    Level levelFromZ = WELBENO.Utils.Util.GetLevel(doc, intersectionPoint.Z);

                                    opTypeParam.Set("Floor");
                                    opLevelParam.Set(levelFromZ.Name);
                                    opInsTypetParam.Set(strSleeveType);

                                    opDiaParam.Set(dblDiameter);
                                    opInsulThickParam.Set(insulThickness);
                                    opGapParam.Set(dblDuctSleeveGapValue - insulThickness);

                                    if (dblThickness == 0)
                                    {
                                        Parameter opFloorThicknessParam = floor.FloorType.get_Parameter(BuiltInParameter.FLOOR_ATTR_DEFAULT_THICKNESS_PARAM);
                                        opThickParam.Set(opFloorThicknessParam.AsDouble());
                                    }
                                    else
                                    {
                                        opThickParam.Set(dblThickness);
                                        opLengthParam.Set(dblThickness);
                                    }
                                }

                                // Oval ducts through floors are oriented by the first connector,
                                // like the rectangular ones.
                                foreach (Duct duct0 in lstOvalDucts)
                                {
                                    if (!WELBENO.Utils.Util.GetStartEndPoint(duct0, ref start_pnt, ref end_pnt))
                                    {
                                        tx.Commit();
                                        return Result.Succeeded;
                                    }

                                    double insulThickness = 0;

                                    if (bInsulation)//덕트보온 체크시
                                    {
                                        insulThickness = GetInsulationThickness(duct0);

                                        if (insulThickness <= 0 || !bKeepInsulation)//기존 보온재가 없을때, 강제용 타입 적용
                                        {
                                            DataStorage lagType = PipeData.Find(ForcedOpeningInsulationType, false, duct0.DuctType.Name);
                                            if (lagType != null)
                                                insulThickness = WELBENO.Utils.Unit.MMToFeet(lagType.dblLaggingThickness);
                                        }
                                    }

                                    if (!bApplyDuct)
                                        insulThickness = 0;

                                    List<XYZ> pxyz = new List<XYZ>();
                                    Line c_duct = (Line)Line.CreateBound(start_pnt, end_pnt).CreateTransformed(linkInstance.GetTransform().Inverse);
                                    XYZ direction = (end_pnt - start_pnt).Normalize();

                                    XYZ intersectionPoint = null;

                                    IntersectionResultArray intersectionResults = new IntersectionResultArray();
                                    // Curve와 면의 교차 확인
                                    face.Intersect(c_duct, out intersectionResults);

                                    if (intersectionResults != null)
                                    {
                                        if (intersectionResults.Size > 0)
                                        {
                                            IntersectionResult pt = intersectionResults.get_Item(0);
                                            if (pt.XYZPoint != null)
                                                intersectionPoint = linkInstance.GetTransform().OfPoint(pt.XYZPoint);
                                        }
                                    }

                                    if (intersectionPoint == null)
                                    {
                                        continue;
                                    }

                                    // As for rectangular floor sleeves, the first connector's X
                                    // axis orients the oval sleeve.
                                    ConnectorManager cm = WELBENO.Utils.Util.GetConnectorManager(duct0);
                                    XYZ refDirection = XYZ.BasisX;

                                    if (cm != null)
                                    {
                                        foreach (Connector con in cm.Connectors)
                                        {
                                            refDirection = con.CoordinateSystem.BasisX;
                                            break;
                                        }
                                    }

                                    double dblAxisWidth = duct0.Width;
                                    double dblAxisHeight = duct0.Height;

                                    FamilyInstance openingDur = ovalOpeningCreator.CreateOpening(linkFaceRef, intersectionPoint, refDirection);

                                    Parameter opWidthParam = openingDur.LookupParameter("Width");
                                    Parameter opHeightParam = openingDur.LookupParameter("Height");
                                    Parameter opInsulThickParam = openingDur.LookupParameter("InsulationThickness");
                                    Parameter opGapParam = openingDur.LookupParameter("Gap");
                                    Parameter opThickParam = openingDur.LookupParameter("Thickness");

                                    Parameter opTypeParam = openingDur.LookupParameter("Slv_Slv_Type");
                                    Parameter opLengthParam = openingDur.LookupParameter("Slv_Slv_Length");
                                    Parameter opLevelParam = openingDur.LookupParameter("Slv_Slv_Level");
                                    Parameter opInsTypetParam = openingDur.LookupParameter("Slv_Slv_InstallType");

                                    Level levelFromZ = WELBENO.Utils.Util.GetLevel(doc, intersectionPoint.Z);

                                    opTypeParam.Set("Floor");
                                    opLevelParam.Set(levelFromZ.Name);
                                    opInsTypetParam.Set(strSleeveType);

                                    opWidthParam.Set(dblAxisWidth);
                                    opHeightParam.Set(dblAxisHeight);
                                    opInsulThickParam.Set(insulThickness);
                                    opGapParam.Set(dblDuctSleeveGapValue - insulThickness);

                                    if (dblThickness == 0)
                                    {
                                        Parameter opFloorThicknessParam = floor.FloorType.get_Parameter(BuiltInParameter.FLOOR_ATTR_DEFAULT_THICKNESS_PARAM);
                                        opThickParam.Set(opFloorThicknessParam.AsDouble());
                                    }
                                    else
                                    {
                                        opThickParam.Set(dblThickness);
                                        opLengthParam.Set(dblThickness);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(ex.Message);
                            }
                        }
                    }
                }

                // Commits every sleeve placed when no early return was taken.
                tx.Commit();
            }

            return Result.Succeeded;
        }

        /// <summary>
        /// Finds, for one run against one linked wall, the wall's side face nearest the run's start
        /// point and the wall thickness along the wall's orientation. All geometry, the run's line
        /// included, is in the link document's coordinates. Outputs start as null and 0 and keep
        /// those values when any step fails, which callers read as no hit.
        /// </summary>
        private void GetLinkedWallReferenceFace(RevitLinkInstance rli, Wall wall, Line curve, out Reference linkToExteriorFaceRef, out PlanarFace pfSide, out double dblThickness)
        {
            linkToExteriorFaceRef = null;
            pfSide = null;
            dblThickness = 0;

            if (wall == null && curve == null)
            {
                Console.WriteLine("벽 또는 커브가 널입니다.");
                return;
            }

            XYZ wallOrientation = null;
            Face faceOne = null;
            Face faceTwo = null;
            XYZ start_pnt = null;
            XYZ intersectionPointOne = null;
            XYZ intersectionPointTwo = null;

            // The run's line comes in the linked document's coordinates, as the wall's geometry is,
            // so nearest and farthest are judged in one frame.
            if (wall.Orientation == null)
                return;

            try
            {
                // Wall.Orientation is the wall's facing direction, square to its length, so faces
                // whose normal is parallel to it are the two side faces and any other face turned
                // the same way.
                wallOrientation = wall.Orientation;
                start_pnt = curve.GetEndPoint(0);

                // GetFaces gives the wall's faces from its geometry in link coordinates; an empty
                // result returns with the defaults.
                List<Face> faces = WELBENO.Utils.Util.GetFaces(wall).ToList();
                if (faces.Count < 1)
                {
                    return;
                }

                List<Face> fList = new List<Face>();
                foreach (Face f in faces)
                {
                    PlanarFace pf = f as PlanarFace;

                    // A non-planar face (a curved wall's side, an arched cut) is passed over.
                    if (pf != null && WELBENO.Utils.Util.IsParallel(wallOrientation, pf.FaceNormal))
                    {
                        fList.Add(f);
                    }
                }

                if (fList.Count < 1)
                {
                    return;
                }

                // Nearest and farthest to the run's start pick the two opposite side faces as the
                // run sees them; the nearest is the one the sleeve is hosted on.
                faceOne = WELBENO.Utils.Util.GetNearestFace(fList, start_pnt);
                faceTwo = WELBENO.Utils.Util.GetFarthestFace(fList, start_pnt);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error1: " + ex.Message);
            }

            // Either face missing, including after an exception above, leaves the defaults.
            if (faceOne == null || faceTwo == null)
                return;

            // An unbounded line from the run's start along the wall's orientation crosses both
            // side faces square on, so the distance between the two hits is the wall thickness.
            // The faces are bounded, so a start point whose projection falls outside a face gives
            // no hit on it.
            Line line = Line.CreateUnbound(start_pnt, wallOrientation);
            IntersectionResultArray interPointResultsOne = new IntersectionResultArray();
            IntersectionResultArray interPointResultsTwo = new IntersectionResultArray();

            PlanarFace pfOne = faceOne as PlanarFace;
            PlanarFace pfTwo = faceTwo as PlanarFace;

            pfOne.Intersect(line, out interPointResultsOne);
            pfTwo.Intersect(line, out interPointResultsTwo);

            try
            {
                // The reference and face are set only on a hit on the nearest face; a null result
                // array returns with both still null.
                if (interPointResultsOne != null)
                {
                    if (interPointResultsOne.Size > 0)
                    {
                        IntersectionResult irOne = interPointResultsOne.get_Item(0);
                        if (irOne.XYZPoint != null)
                        {
                            linkToExteriorFaceRef = faceOne.Reference.CreateLinkReference(rli);
                            pfSide = pfOne;

                            intersectionPointOne = irOne.XYZPoint;
                        }
                    }
                }
                else
                    return;

                if (interPointResultsTwo != null)
                {
                    if (interPointResultsTwo.Size > 0)
                    {
                        IntersectionResult irTwo = interPointResultsTwo.get_Item(0);
                        if (irTwo.XYZPoint != null)
                        {
                            intersectionPointTwo = irTwo.XYZPoint;
                        }
                    }
                }
                else
                    return;

                if (intersectionPointOne != null && intersectionPointTwo != null)
                {
                    // For a wall 200 mm thick the two hits are about 0.656 ft apart. When either
                    // hit is missing, the thickness stays 0 and callers fall back to the type's
                    // width.
                    dblThickness = intersectionPointOne.DistanceTo(intersectionPointTwo);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error2: " + ex.Message);
            }
        }

        /// <summary>
        /// Finds a linked floor's top horizontal face and its thickness by probing vertically from
        /// the centre of the floor's bounding box. The box comes from the floor's own document, so
        /// the probe is in link coordinates, as is the face. A floor whose box centre lies over a
        /// hole or outside an irregular outline gives no hit, leaving a null face and 0.
        /// </summary>
        private void GetLinkedFloorReferenceFace(RevitLinkInstance rli, Floor floor, out Reference linkToExteriorFaceRef, out PlanarFace pfSide, out double dblThickness)
        {
            linkToExteriorFaceRef = null;
            pfSide = null;
            dblThickness = 0;

            // get_BoundingBox(null) gives the floor's model-space box in its own document, and the
            // probe starts at its midpoint.
            BoundingBoxXYZ bb = floor.get_BoundingBox(null);
            XYZ intersectionPoint = bb != null ? WELBENO.Utils.Util.Midpoint(bb.Min, bb.Max) : null;

            // Probe segments run 32.8 ft (about 10 m) up and down from the centre; faces beyond
            // that reach are not seen.
            XYZ pointOne = intersectionPoint + (XYZ.BasisZ * 32.8);
            XYZ pointTwo = intersectionPoint - (XYZ.BasisZ * 32.8);

            Curve lineOne = Line.CreateBound(intersectionPoint, pointOne);
            Curve lineTwo = Line.CreateBound(intersectionPoint, pointTwo);

            double distOne = 0;
            double distTwo = 0;

            XYZ intersectionPointOne = null;
            XYZ intersectionPointTwo = null;

            List<Face> faces = WELBENO.Utils.Util.GetFaces(floor).ToList();
            IntersectionResultArray irrOne = new IntersectionResultArray();
            IntersectionResultArray irrTwo = new IntersectionResultArray();

            try
            {
                // Only planar faces with a vertical normal are tested. The upward probe keeps the
                // hit farthest from the centre, the top face, whose link reference and face are
                // returned. Each new top hit also restarts the downward probe from that hit. The
                // downward probe keeps its farthest hit, the bottom face.
                foreach (Face f in faces)
                {
                    PlanarFace pf = f as PlanarFace;

                    if (pf == null)
                        continue;

                    if (!WELBENO.Utils.Util.IsParallel(XYZ.BasisZ, pf.FaceNormal))
                    {
                        continue;
                    }

                    pf.Intersect(lineOne, out irrOne);
                    pf.Intersect(lineTwo, out irrTwo);

                    if (irrOne == null && irrTwo == null)
                    {
                        continue;
                    }

                    if (irrOne != null)
                    {
                        if (irrOne.Size > 0)
                        {
                            IntersectionResult irOne = irrOne.get_Item(0);
                            if (irOne.XYZPoint != null)
                            {
                                if (intersectionPoint.DistanceTo(irOne.XYZPoint) > distOne)
                                {
                                    linkToExteriorFaceRef = pf.Reference.CreateLinkReference(rli);
                                    distOne = intersectionPoint.DistanceTo(irOne.XYZPoint);
                                    pfSide = pf;

                                    // Restarting the downward segment at the top hit affects only
                                    // faces examined after this one, so the bottom hit depends on
                                    // which segment was current when its face came up. Distances
                                    // are always taken from the box centre.
                                    pointTwo = irOne.XYZPoint - (XYZ.BasisZ * 32.8);
                                    lineTwo = Line.CreateBound(irOne.XYZPoint, pointTwo);

                                    intersectionPointOne = irOne.XYZPoint;
                                }
                            }
                        }
                    }

                    if (irrTwo != null)
                    {
                        if (irrTwo.Size > 0)
                        {
                            IntersectionResult irTwo = irrTwo.get_Item(0);
                            if (irTwo.XYZPoint != null)
                            {
                                if (intersectionPoint.DistanceTo(irTwo.XYZPoint) > distTwo)
                                {
                                    distTwo = intersectionPoint.DistanceTo(irTwo.XYZPoint);
                                    intersectionPointTwo = irTwo.XYZPoint;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error: " + ex.Message);
            }

            if (intersectionPointOne != null && intersectionPointTwo != null)
            {
                // Thickness is the distance between the top and bottom hits: a slab whose top is
                // 0.5 ft above the centre and bottom 0.5 ft below gives 1 ft.
                dblThickness = intersectionPointOne.DistanceTo(intersectionPointTwo);
            }
        }

        /// <summary>
        /// Collects every wall and floor from each loaded linked model and records in rliRefFace
        /// the link instance each came through. Link instances whose type is not loaded are passed
        /// over, so their elements get no sleeves. The lists are appended to, so a model linked
        /// twice contributes its elements once per instance.
        /// </summary>
        private void GetAllLinkedWallsAndFloors(Document doc)
        {
            FilteredElementCollector collector = new FilteredElementCollector(doc).OfClass(typeof(RevitLinkInstance));

            foreach (Element li in collector)
            {
                RevitLinkInstance inst = li as RevitLinkInstance;
                // The link document is fetched for every instance, but read only when the link
                // type is reported loaded.
                Document linkDocument = inst.GetLinkDocument();
                RevitLinkType type = doc.GetElement(inst.GetTypeId()) as RevitLinkType;

                if (RevitLinkType.IsLoaded(doc, type.Id))
                {
                    FilteredElementCollector collectorW = new FilteredElementCollector(linkDocument).OfCategory(BuiltInCategory.OST_Walls).OfClass(typeof(Wall));

                    foreach (Wall wl in collectorW)
                    {
                        Reference refWall = new Reference(wl).CreateLinkReference(inst);
                        m_walls.Add(wl);
                        // Contains keeps the first instance recorded for a key; Hashtable.Add
                        // would throw on a key already present.
                        if (!rliRefFace.Contains(wl))
                        {
                            rliRefFace.Add(wl, inst);
                        }
                    }

                    FilteredElementCollector collectorF = new FilteredElementCollector(linkDocument).OfCategory(BuiltInCategory.OST_Floors).OfClass(typeof(Floor));

                    foreach (Floor fl in collectorF)
                    {
                        Reference refFloor = new Reference(fl).CreateLinkReference(inst);
                        m_floors.Add(fl);
                        if (!rliRefFace.Contains(fl))
                        {
                            rliRefFace.Add(fl, inst);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the saved settings table, creating the settings folder when absent. The file must
        /// hold a single JSON string value whose text is the table's own JSON, and that text, not
        /// the file, is passed to LoadJson. A file holding an object or array makes the JValue cast
        /// throw. A missing file leaves PipeData unchanged.
        /// </summary>
        public void open()
        {
            string initDir = WELBENO.Utils.Util.GetPELROLINLibraryFolder(@"\Libraries\Insulation");
            string full_path = Path.Combine(initDir, "settings.kins");

            DirectoryInfo di = new DirectoryInfo(initDir);
            if (!di.Exists)
            {
                di.Create();
            }

            if (File.Exists(full_path))
            {
                // The using blocks dispose the stream and JSON reader even when parsing throws.
                using (StreamReader r = new StreamReader(full_path))
                {
                    using (var reader = new Newtonsoft.Json.JsonTextReader(r))
                    {
                        Newtonsoft.Json.Linq.JValue jsonValue = (Newtonsoft.Json.Linq.JValue)Newtonsoft.Json.Linq.JValue.ReadFrom(reader);

                        PipeData.LoadJson(jsonValue.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Returns the thickness in feet of the first pipe insulation on a pipe or the first duct
        /// insulation on a duct. It returns 0 when there is none or the element is neither. It
        /// reads the doc field, so Execute must have set it.
        /// </summary>
        public double GetInsulationThickness(Element el)
        {
            double thickness = 0;

            // eids holds the ids of the insulation attached to the element; only the kind matching
            // the element is read.
            ICollection<ElementId> eids = InsulationLiningBase.GetInsulationIds(doc, el.Id);

            Pipe pipe = el as Pipe;
            Duct duct = el as Duct;

            // An element cannot be both a pipe and a duct, so at most one of the two blocks below
            // sets the thickness.
            if (pipe != null)
            {
                if (eids.Count > 0)
                {
                    foreach (ElementId id in eids)
                    {
                        Element element = doc.GetElement(id);

                        PipeInsulation pi = element as PipeInsulation;

                        if (pi != null)
                        {
                            thickness = pi.Thickness;
                            break;
                        }
                    }
                }
            }

            if (duct != null)
            {
                if (eids.Count > 0)
                {
                    foreach (ElementId id in eids)
                    {
                        Element element = doc.GetElement(id);

                        DuctInsulation pi = element as DuctInsulation;

                        if (pi != null)
                        {
                            thickness = pi.Thickness;
                            break;
                        }
                    }
                }
            }

            return thickness;
        }

        /// <summary>
        /// Applies the forced insulation from the registry-selected settings category. Existing
        /// insulation is retyped and resized only when not kept, or deleted when the forced
        /// thickness is zero; missing insulation is created when the thickness is positive. Pipe
        /// thickness comes from the bore entry matching the outer diameter in whole mm; duct thickness
        /// comes from the row.
        /// </summary>
        public void SetInsulation(Element el)
        {
            // The category is read again from the registry; an empty setting means no insulation
            // change at all.
            string ForcedOpeningInsulationType = WELBENO.Utils.Reg.getReg("welbenoInsulationDefaultType");//설정값
            if (ForcedOpeningInsulationType.CompareTo("") == 0)
                return;

            if (el is Pipe)
            {
                if (!bApplyPipe)
                    return;

                ICollection<ElementId> eids = InsulationLiningBase.GetInsulationIds(doc, el.Id);

                Pipe pipe = el as Pipe;

                if (eids.Count > 0)
                {
                    foreach (ElementId id in eids)
                    {
                        Element element = doc.GetElement(id);

                        PipeInsulation pi = element as PipeInsulation;

                        if (pi != null)
                        {
                            //기존에 보온재가 설정되어 있을때
                            if (GetPipeInsulationType(PipeData.Find(ForcedOpeningInsulationType, true, pipe.PipeType.Name)?.strLaggingType)?.Id != null)
                            {
                                if (!bKeepInsulation)//기존 보온재를 유지하지 않는 경우
                                {
                                    Parameter dia1Param = pipe.get_Parameter(BuiltInParameter.RBS_PIPE_OUTER_DIAMETER);
                                    // Outer diameter converted from feet to mm for the bore
                                    // lookup: 0.3543 ft is about 108 mm, matching a bore entry of
                                    // 108.
                                    double dia=WELBENO.Utils.Unit.FeetToMM(dia1Param.AsDouble());

                                    // The bore list matches on the outer diameter in mm cut to whole
                                    // mm, as the stored sizes are, once the conversion's float noise
                                    // is rounded off (99.9999999 is 100); an unlisted size is left unchanged.
                                    PipeDiameterOfThickness pdot = PipeData.Find(ForcedOpeningInsulationType, true, pipe.PipeType.Name).BoreList.Find(i => i.nDiameter == WELBENO.Utils.Unit.WholeMM(dia));
                                    if(pdot!=null)
                                    {
                                        if (pdot.dblThickness > 0)//강제용 보온두께가 0이상일때
                                        {
                                            // The existing insulation is retyped to the row's
                                            // lagging type and resized to the bore entry's
                                            // thickness; a zero thickness deletes it instead.
                                            pi.ChangeTypeId(GetPipeInsulationType(PipeData.Find(ForcedOpeningInsulationType, true, pipe.PipeType.Name).strLaggingType).Id);//타입을 변경
                                            pi.Thickness = WELBENO.Utils.Unit.MMToFeet(pdot.dblThickness);
                                        }
                                        else
                                        {
                                            doc.Delete(id);
                                        }
                                    }                                                                     
                                }
                            }
                        }
                    }
                }
                else
                {
                    // With no insulation yet, one is created only for a listed bore with a
                    // positive thickness; an unlisted size or a zero thickness leaves the pipe
                    // bare.
                    if (GetPipeInsulationType(PipeData.Find(ForcedOpeningInsulationType, true, pipe.PipeType.Name)?.strLaggingType)?.Id != null)
                    {
                            Parameter dia1Param = pipe.get_Parameter(BuiltInParameter.RBS_PIPE_OUTER_DIAMETER);
                            double dia = WELBENO.Utils.Unit.FeetToMM(dia1Param.AsDouble());

                            PipeDiameterOfThickness pdot = PipeData.Find(ForcedOpeningInsulationType, true, pipe.PipeType.Name).BoreList.Find(i => i.nDiameter == WELBENO.Utils.Unit.WholeMM(dia));
                            if (pdot != null)
                            {
                                if (pdot.dblThickness > 0)//강제용 보온두께가 0이상일때
                                {
                                    PipeInsulation.Create(doc, el.Id, GetPipeInsulationType(PipeData.Find(ForcedOpeningInsulationType, true, pipe.PipeType.Name).strLaggingType).Id, WELBENO.Utils.Unit.MMToFeet(pdot.dblThickness));
                                }
                            }                                                                 
                    }
                }
            }
            else if (el is Duct)
            {
                if (!bApplyDuct)
                    return;

                ICollection<ElementId> eids = InsulationLiningBase.GetInsulationIds(doc, el.Id);

                Duct duct = el as Duct;

                if (eids.Count > 0)
                {
                    foreach (ElementId id in eids)
                    {
                        Element element = doc.GetElement(id);

                        DuctInsulation di = element as DuctInsulation;

                        if (di != null)
                        {
                            //기존에 보온재가 설정되어 있을때
                            if (GetDuctInsulationType(PipeData.Find(ForcedOpeningInsulationType, false, duct.DuctType.Name)?.strLaggingType)?.Id != null)
                            {
                                if (!bKeepInsulation)//기존 보온재를 유지하지 않는 경우
                                {
                                    // Duct thickness comes straight from the row, in mm, with no
                                    // bore lookup: a 25 mm row sets about 0.082 ft.
                                    double dblThickness = PipeData.Find(ForcedOpeningInsulationType, false, duct.DuctType.Name).dblLaggingThickness;

                                    if (dblThickness > 0)//강제용 보온두께가 0이상일때
                                    {
                                        di.ChangeTypeId(GetDuctInsulationType(PipeData.Find(ForcedOpeningInsulationType, false, duct.DuctType.Name).strLaggingType).Id);//타입을 변경
                                        di.Thickness = WELBENO.Utils.Unit.MMToFeet(PipeData.Find(ForcedOpeningInsulationType, false, duct.DuctType.Name).dblLaggingThickness);
                                    }
                                    else
                                    {
                                        doc.Delete(id);
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // The duct type's lagging name is resolved first; a missing row or an unknown
                    // type name gives null, and nothing is created.
                    string ductInsulType = PipeData.Find(ForcedOpeningInsulationType, false, duct.DuctType.Name)?.strLaggingType;
                    Element dt = GetDuctInsulationType(ductInsulType);

                    if (dt?.Id != null)
                    {
                            double dblThickness = PipeData.Find(ForcedOpeningInsulationType, false, duct.DuctType.Name).dblLaggingThickness;

                            if (dblThickness > 0)//강제용 보온두께가 0이상일때
                            {
                                DuctInsulation.Create(doc, el.Id, dt.Id, WELBENO.Utils.Unit.MMToFeet(dblThickness));
                            }
                    }
                }
            }
            else if (el is FamilyInstance)
            {
                Duct duct = null;
                Pipe pipe = null;

                FamilyInstance fi = el as FamilyInstance;

                // Fittings and accessories take their settings from a neighbouring run. The
                // connectors are walked in order, and the first connected Pipe or Duct found is
                // used: its type name keys the row, and for pipes its outer diameter chooses the
                // bore entry. Family instances of other categories find no neighbour and return.
                if (fi.Category.Id.IntegerValue == (int)BuiltInCategory.OST_DuctFitting ||
                    fi.Category.Id.IntegerValue == (int)BuiltInCategory.OST_PipeAccessory ||
                    fi.Category.Id.IntegerValue == (int)BuiltInCategory.OST_PipeFitting ||
                    fi.Category.Id.IntegerValue == (int)BuiltInCategory.OST_DuctAccessory)
                {
                    ICollection<ElementId> eids = InsulationLiningBase.GetInsulationIds(doc, el.Id);

                    // GetElementConnectors lists the fitting's connectors, and
                    // GetNextElementConnector gives the connector joined to each; an unconnected
                    // end gives null and is skipped.
                    List<Connector> connectorList = WELBENO.Utils.Util.GetElementConnectors(el);
                    foreach (Connector currentConnector in connectorList)
                    {
                        Connector otherConnector = WELBENO.Utils.Util.GetNextElementConnector(currentConnector);

                        if (otherConnector == null)
                            continue;

                        if (otherConnector.Owner != null)
                        {
                            if (otherConnector.Owner is Duct)
                            {
                                duct = otherConnector.Owner as Duct;
                                break;
                            }
                            else if (otherConnector.Owner is Pipe)
                            {
                                pipe = otherConnector.Owner as Pipe;
                                break;
                            }
                        }
                    }
                }

                if (duct == null && pipe == null)
                    return;

                // Duct fittings need a neighbouring duct; when the first run found was a pipe,
                // duct is null and nothing changes.
                if (fi.Category.Id.IntegerValue == (int)BuiltInCategory.OST_DuctFitting)
                {
                    if (!bApplyDuct)
                        return;

                    if (duct == null)
                        return;
                    ICollection<ElementId> eids = InsulationLiningBase.GetInsulationIds(doc, el.Id);

                    if (eids.Count > 0)
                    {
                        // When existing insulation is kept, the fitting is left as it is before
                        // any row is looked up.
                        if (bKeepInsulation)
                            return;
                        foreach (ElementId id in eids)
                        {
                            Element element = doc.GetElement(id);

                            DuctInsulation di = element as DuctInsulation;

                            if (di != null)
                            {
                                //기존에 보온재가 설정되어 있을때
                                if (GetDuctInsulationType(PipeData.Find(ForcedOpeningInsulationType, false, duct.DuctType.Name)?.strLaggingType)?.Id != null)
                                {
                                    if (!bKeepInsulation)//기존 보온재를 유지하지 않는 경우
                                    {
                                        double dblThickness = PipeData.Find(ForcedOpeningInsulationType, false, duct.DuctType.Name).dblLaggingThickness;

                                        if (dblThickness > 0)//강제용 보온두께가 0이상일때
                                        {
                                            di.ChangeTypeId(GetDuctInsulationType(PipeData.Find(ForcedOpeningInsulationType, false, duct.DuctType.Name).strLaggingType).Id);//타입을 변경
                                            di.Thickness = WELBENO.Utils.Unit.MMToFeet(dblThickness);
                                        }
                                        else
                                        {
                                            doc.Delete(id);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        string ductInsulType = PipeData.Find(ForcedOpeningInsulationType, false, duct.DuctType.Name)?.strLaggingType;
                        Element dt = GetDuctInsulationType(ductInsulType);

                        if (dt?.Id != null)
                        {
                                double dblThickness = PipeData.Find(ForcedOpeningInsulationType, false, duct.DuctType.Name).dblLaggingThickness;

                                if (dblThickness > 0)//강제용 보온두께가 0이상일때
                                {
                                    DuctInsulation.Create(doc, el.Id, dt.Id, WELBENO.Utils.Unit.MMToFeet(dblThickness));
                                }
                        }
                    }
                }
                else if (fi.Category.Id.IntegerValue == (int)BuiltInCategory.OST_PipeAccessory)
                {
                    // Pipe accessories follow the pipe rules, using the neighbouring pipe's type
                    // and outer diameter.
                    if (!bApplyPipe)
                        return;

                    if (pipe == null)
                        return;
                    ICollection<ElementId> eids = InsulationLiningBase.GetInsulationIds(doc, el.Id);

                    if (eids.Count > 0)
                    {
                        if (bKeepInsulation)
                            return;
                        foreach (ElementId id in eids)
                        {
                            Element element = doc.GetElement(id);

                            PipeInsulation pi = element as PipeInsulation;

                            if (pi != null)
                            {
                                //기존에 보온재가 설정되어 있을때
                                if (GetPipeInsulationType(PipeData.Find(ForcedOpeningInsulationType, true, pipe.PipeType.Name)?.strLaggingType)?.Id != null)
                                {
                                    if (!bKeepInsulation)//기존 보온재를 유지하지 않는 경우
                                    {
                                        Parameter dia1Param = pipe.get_Parameter(BuiltInParameter.RBS_PIPE_OUTER_DIAMETER);
                                        double dia = WELBENO.Utils.Unit.FeetToMM(dia1Param.AsDouble());

                                        PipeDiameterOfThickness pdot = PipeData.Find(ForcedOpeningInsulationType, true, pipe.PipeType.Name).BoreList.Find(i => i.nDiameter == WELBENO.Utils.Unit.WholeMM(dia));
                                        if (pdot != null)
                                        {
                                            if (pdot.dblThickness > 0)//강제용 보온두께가 0이상일때
                                            {
                                                pi.ChangeTypeId(GetPipeInsulationType(PipeData.Find(ForcedOpeningInsulationType, true, pipe.PipeType.Name).strLaggingType).Id);//타입을 변경
                                                pi.Thickness = WELBENO.Utils.Unit.MMToFeet(pdot.dblThickness);
                                            }
                                            else
                                            {
                                                doc.Delete(id);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        if (GetPipeInsulationType(PipeData.Find(ForcedOpeningInsulationType, true, pipe.PipeType.Name)?.strLaggingType)?.Id != null)
                        {
                                Parameter dia1Param = pipe.get_Parameter(BuiltInParameter.RBS_PIPE_OUTER_DIAMETER);
                                double dia = WELBENO.Utils.Unit.FeetToMM(dia1Param.AsDouble());

                                PipeDiameterOfThickness pdot = PipeData.Find(ForcedOpeningInsulationType, true, pipe.PipeType.Name).BoreList.Find(i => i.nDiameter == WELBENO.Utils.Unit.WholeMM(dia));
                                if (pdot != null)
                                {
                                    if (pdot.dblThickness > 0)//강제용 보온두께가 0이상일때
                                    {
                                        PipeInsulation.Create(doc, el.Id, GetPipeInsulationType(PipeData.Find(ForcedOpeningInsulationType, true, pipe.PipeType.Name).strLaggingType).Id, WELBENO.Utils.Unit.MMToFeet(pdot.dblThickness));
                                    }
                                }
                        }
                    }
                }
                else if (fi.Category.Id.IntegerValue == (int)BuiltInCategory.OST_PipeFitting)
                {
                    // Pipe fittings follow the same rules as pipe accessories, keyed by the
                    // neighbouring pipe.
                    if (!bApplyPipe)
                        return;

                    if (pipe == null)
                        return;
                    ICollection<ElementId> eids = InsulationLiningBase.GetInsulationIds(doc, el.Id);

                    if (eids.Count > 0)
                    {
                        if (bKeepInsulation)
                            return;
                        foreach (ElementId id in eids)
                        {
                            Element element = doc.GetElement(id);

                            PipeInsulation pi = element as PipeInsulation;

                            if (pi != null)
                            {
                                //기존에 보온재가 설정되어 있을때
                                if (GetPipeInsulationType(PipeData.Find(ForcedOpeningInsulationType, true, pipe.PipeType.Name)?.strLaggingType)?.Id != null)
                                {
                                    if (!bKeepInsulation)//기존 보온재를 유지하지 않는 경우
                                    {
                                        Parameter dia1Param = pipe.get_Parameter(BuiltInParameter.RBS_PIPE_OUTER_DIAMETER);
                                        double dia=WELBENO.Utils.Unit.FeetToMM(dia1Param.AsDouble());

                                        PipeDiameterOfThickness pdot = PipeData.Find(ForcedOpeningInsulationType, true, pipe.PipeType.Name).BoreList.Find(i => i.nDiameter == WELBENO.Utils.Unit.WholeMM(dia));
                                        if (pdot != null)
                                        {
                                            if (pdot.dblThickness > 0)//강제용 보온두께가 0이상일때
                                            {
                                                pi.ChangeTypeId(GetPipeInsulationType(PipeData.Find(ForcedOpeningInsulationType, true, pipe.PipeType.Name).strLaggingType).Id);//타입을 변경
                                                pi.Thickness = WELBENO.Utils.Unit.MMToFeet(pdot.dblThickness);
                                            }
                                            else
                                            {
                                                doc.Delete(id);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        if (GetPipeInsulationType(PipeData.Find(ForcedOpeningInsulationType, true, pipe.PipeType.Name)?.strLaggingType)?.Id != null)
                        {
                                Parameter dia1Param = pipe.get_Parameter(BuiltInParameter.RBS_PIPE_OUTER_DIAMETER);
                                double dia = WELBENO.Utils.Unit.FeetToMM(dia1Param.AsDouble());

                                PipeDiameterOfThickness pdot = PipeData.Find(ForcedOpeningInsulationType, true, pipe.PipeType.Name).BoreList.Find(i => i.nDiameter == WELBENO.Utils.Unit.WholeMM(dia));
                                if (pdot != null)
                                {
                                    if (pdot.dblThickness > 0)//강제용 보온두께가 0이상일때
                                    {
                                        PipeInsulation.Create(doc, el.Id, GetPipeInsulationType(PipeData.Find(ForcedOpeningInsulationType, true, pipe.PipeType.Name).strLaggingType).Id, WELBENO.Utils.Unit.MMToFeet(pdot.dblThickness));
                                    }
                                }
                        }
                    }
                }
                else if (fi.Category.Id.IntegerValue == (int)BuiltInCategory.OST_DuctAccessory)
                {
                    // Duct accessories follow the same rules as duct fittings, keyed by the
                    // neighbouring duct.
                    if (!bApplyDuct)
                        return;

                    if (duct == null)
                        return;
                    ICollection<ElementId> eids = InsulationLiningBase.GetInsulationIds(doc, el.Id);

                    if (eids.Count > 0)
                    {
                        if (bKeepInsulation)
                            return;
                        foreach (ElementId id in eids)
                        {
                            Element element = doc.GetElement(id);

                            DuctInsulation di = element as DuctInsulation;

                            if (di != null)
                            {
                                //기존에 보온재가 설정되어 있을때
                                if (GetDuctInsulationType(PipeData.Find(ForcedOpeningInsulationType, false, duct.DuctType.Name)?.strLaggingType)?.Id != null)
                                {
                                    if (!bKeepInsulation)//기존 보온재를 유지하지 않는 경우
                                    {
                                        double dblThickness = PipeData.Find(ForcedOpeningInsulationType, false, duct.DuctType.Name).dblLaggingThickness;

                                        if (dblThickness > 0)//강제용 보온두께가 0이상일때
                                        {
                                            di.ChangeTypeId(GetDuctInsulationType(PipeData.Find(ForcedOpeningInsulationType, false, duct.DuctType.Name).strLaggingType).Id);//타입을 변경
                                            di.Thickness = WELBENO.Utils.Unit.MMToFeet(dblThickness);
                                        }
                                        else
                                        {
                                            doc.Delete(id);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        string ductInsulType = PipeData.Find(ForcedOpeningInsulationType, false, duct.DuctType.Name)?.strLaggingType;
                        Element dt = GetDuctInsulationType(ductInsulType);

                        if (dt?.Id != null)
                        {
                            double dblThickness = PipeData.Find(ForcedOpeningInsulationType, false, duct.DuctType.Name).dblLaggingThickness;

                            if (dblThickness > 0)//강제용 보온두께가 0이상일때
                            {
                                DuctInsulation.Create(doc, el.Id, dt.Id, WELBENO.Utils.Unit.MMToFeet(dblThickness));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first pipe insulation type in the command-start snapshot whose name equals
        /// the given one under culture-sensitive string comparison; a null or unknown name returns
        /// null.
        /// </summary>
        public Element GetPipeInsulationType(string strInsulationType)
        {
            foreach (PipeInsulationType type in PipeinsulationCollection)
            {
                if (type.Name.CompareTo(strInsulationType) == 0)
                {
                    return type;
                }
            }

            return null;
        }

        /// <summary>
        /// Duct counterpart of GetPipeInsulationType, searching the duct insulation snapshot the
        /// same way.
        /// </summary>
        public Element GetDuctInsulationType(string strInsulationType)
        {
            foreach (DuctInsulationType type in DuctinsulationCollection)
            {
                if (type.Name.CompareTo(strInsulationType) == 0)
                {
                    return type;
                }
            }
            return null;
        }
    }
}
