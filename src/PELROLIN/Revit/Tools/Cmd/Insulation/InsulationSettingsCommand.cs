/*
 * Applies pipe and duct insulation to elements the user picks in a Revit model, driven by per-type
 * settings that are kept in a JSON file and edited in a dialog. Execute loads the saved settings,
 * then either seeds them with 25 mm rows on first use or reconciles them with the pipe and duct
 * types now in the document, and shows the dialog. On OK it saves the edited settings and, inside
 * one transaction, go hands each picked element to SetInsulation. SetInsulation looks up the row
 * for the element's type under the category name read from the registry, then creates, retypes,
 * resizes or deletes insulation to match. Fittings and accessories borrow the row of the first
 * pipe or duct connected to them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Mechanical;
using PELROLIN.Revit.Tools.Utils;
using PELROLIN.Revit.Tools.LogicClass;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WELBENO.Utils;

namespace PELROLIN.Revit.Tools.Cmd.Insulation
{
    using Parameter = Autodesk.Revit.DB.Parameter;

    /// <summary>
    /// InsulationSettingsCommand 명령 구현 클래스 - 배관/덕트 보온재 설정 및 적용 기능 구현
    /// </summary>
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    [Autodesk.Revit.Attributes.Regeneration(Autodesk.Revit.Attributes.RegenerationOption.Manual)]
    [Autodesk.Revit.Attributes.Journaling(Autodesk.Revit.Attributes.JournalingMode.NoCommandData)]
    public class InsulationSettingsCommand : IExternalCommand
    {

        /// <summary>
        /// Pipe and duct types of the active document, filled by Execute. The lookups below search
        /// these lists, so they give results only after Execute has run.
        /// </summary>
        private List<Autodesk.Revit.DB.Plumbing.PipeType> pipeCollection = null;
        private List<Autodesk.Revit.DB.Mechanical.DuctType> ductCollection = null;
        /// <summary>
        /// Insulation types found in the document. Execute stops with Failed when either list is
        /// empty, so later code can take the first entry as a default.
        /// </summary>
        private List<PipeInsulationType> PipeinsulationCollection = null;
        private List<DuctInsulationType> DuctinsulationCollection = null;
        /// <summary>
        /// Despite its name, this holds both pipe rows and duct rows. They are grouped by category
        /// name, and each category holds a "pipe" list and a "duct" list, as the indexing in
        /// Execute shows. The dialog may replace it with its own edited copy.
        /// </summary>
        private TblDataStorage PipeData = new TblDataStorage();
        /// <summary>
        /// Names of the document's insulation types. Both lists are passed by ref to the settings
        /// dialog.
        /// </summary>
        private TblInsulationType PipeinsulList = new TblInsulationType();
        private TblInsulationType DuctinsulList = new TblInsulationType();
        /// <summary>
        /// Elements picked by rectangle in Execute. go walks them after the dialog closes with OK.
        /// </summary>
        private IList<Element> ielement = null;
        /// <summary>
        /// These flags are copied from the dialog on OK and read by go and SetInsulation. Keep
        /// skips elements that already have insulation, and the two apply flags gate pipes and
        /// ducts separately.
        /// </summary>
        private Boolean bKeepInsulation = false;
        private Boolean bApplyPipe = false;
        private Boolean bApplyDuct = false;
        private Document doc = null;
        private UIDocument uidoc = null;

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // When WorkMain reports an invalid state, the command ends as Succeeded without
            // touching the model or the settings.
            if (WorkMain.GetInstance().IsValid == false)
            {
                return Result.Succeeded;
            }

            String assemblyPath = System.Reflection.Assembly.GetExecutingAssembly().Location;

            UIApplication uiApplication = commandData.Application;     // Revit Main Application
            uidoc = uiApplication.ActiveUIDocument;                     // Revit Project Document
            Autodesk.Revit.ApplicationServices.Application application = uiApplication.Application; // Revit Application
            doc = uidoc.Document;                                       // Revit Active Document
            Autodesk.Revit.DB.View view = doc.ActiveView;               // Revit Active View
            Autodesk.Revit.Creation.Application revitAppCreation = uiApplication.Application.Create;  // Revit Elements Creation Module
            Autodesk.Revit.Creation.Document createdoc = doc.Create;    // doc.Create와 동일
            PipeinsulationCollection = new FilteredElementCollector(doc).OfClass(typeof(PipeInsulationType)).OfType<PipeInsulationType>().ToList();
            DuctinsulationCollection = new FilteredElementCollector(doc).OfClass(typeof(DuctInsulationType)).OfType<DuctInsulationType>().ToList();

            // Pipe types are checked first, so when both lists are empty only the pipe message is
            // shown. Either case returns Failed before any selection is asked for.
            if (PipeinsulationCollection.Count() <= 0)
            {
                MessageBox.Show("파이프 보온재 타입이 없습니다. 하나이상 추가후 시도 하시기 바랍니다.");
                return Result.Failed;
            }
            else if (DuctinsulationCollection.Count() <= 0)
            {
                MessageBox.Show("덕트 보온재 타입이 없습니다. 하나이상 추가후 시도 하시기 바랍니다.");
                return Result.Failed;
            }

            ductCollection = new FilteredElementCollector(doc).OfClass(typeof(DuctType)).OfType<DuctType>().ToList();
            pipeCollection = new FilteredElementCollector(doc).OfClass(typeof(PipeType)).OfType<PipeType>().ToList();


            // Names are gathered once for the dialog's type choices.
            foreach (PipeInsulationType pit in PipeinsulationCollection)
            {
                PipeinsulList.Add(pit.Name);
            }
            string strPipeInsul = string.Empty;
            // New settings rows default to the first insulation type the collector returned. The
            // list cannot be empty here because of the check above.
            if (PipeinsulationCollection.Count > 0) strPipeInsul = PipeinsulationCollection.First().Name;

            foreach (DuctInsulationType dit in DuctinsulationCollection)
            {
                DuctinsulList.Add(dit.Name);
            }
            string strDuctInsul = string.Empty;
            if (DuctinsulationCollection.Count > 0) strDuctInsul = DuctinsulationCollection.First().Name;

            // The user drags a rectangle over pipes, ducts, fittings and accessories. A null
            // result ends the command with no change.
            ielement = uidoc.Selection.PickElementsByRectangle("단열재를 정의할 배관 또는 덕트 선택:");
            if (ielement == null) return Result.Succeeded;

            // Saved settings are loaded before the reconciliation below, so the dialog shows the
            // file's values merged with the document's current types.
            open();
            // No categories at all means no usable saved data. A single "기본" category is then
            // built from every pipe and duct type in the document.
            if (PipeData.m_table.Count == 0)
            {
                // The registry value names the category that go and SetInsulation read rows from,
                // so it is set to the category being created here.
                Reg.setReg("welbenoInsulationDefaultType", "기본");
                PipeData.AddCategory("기본");
                if (PipeData.GetTable("기본", true).Count == 0)
                {
                    foreach (Autodesk.Revit.DB.Plumbing.PipeType pit in pipeCollection)
                    {
                        // Each pipe type gets the first insulation type and a 25 mm thickness. The
                        // last argument marks the row as not new.
                        PipeData.Add("기본", true, pit.Name, strPipeInsul, 25.0, false);
                        // Sizes come from the pipe type's segment. Each size gets its own bore
                        // entry with 25 mm, so pipe thickness can later differ by size.
                        List<double> dias = Util.GetPipeSegmentSizes(doc, pit.Name);
                        foreach (double dia in dias)
                        {
                            // The cast to int drops the fractional part of the size. For example,
                            // 21.3 is stored as 21. SetInsulation later compares these integers
                            // against the measured outer diameter in mm, cut the same way.
                            PipeData.Find("기본", true, pit.Name).BoreList.Add(new PipeDiameterOfThickness(Unit.WholeMM(dia), 25));
                        }

                    }
                }
                // Duct rows carry one thickness for every size and have no bore list.
                foreach (Autodesk.Revit.DB.Mechanical.DuctType ct in ductCollection)
                {
                    PipeData.Add("기본", false, ct.Name, strDuctInsul, 25.0, false);
                }

            }
            else
            {
                // 이전 데이터 처리
                List<DataStorage> stalePipeRows = new List<DataStorage>();
                List<DataStorage> staleDuctRows = new List<DataStorage>();
                // 삭제 대상 추가
                foreach (KeyValuePair<string, Dictionary<string, List<DataStorage>>> table in PipeData.GetTable())
                {
                    // A stored pipe row is stale when no pipe type in the document has its name.
                    // It is checked in every category.
                    foreach (DataStorage row in table.Value["pipe"])
                    {
                        if (pipeCollection.Find(x => x.Name == row.strType) == null)
                        {
                            // A type name is queued once even if several categories hold it. For
                            // example, a deleted type "A" stored under two categories is queued
                            // once and then removed from both by the loop below.
                            if (stalePipeRows.Find(x => x.strType == row.strType) == null) stalePipeRows.Add(row);
                        }
                    }
                }
                foreach (KeyValuePair<string, Dictionary<string, List<DataStorage>>> table in PipeData.GetTable())
                {
                    foreach (DataStorage row in table.Value["duct"])
                    {
                        if (ductCollection.Find(x => x.Name == row.strType) == null)
                        {
                            if (staleDuctRows.Find(x => x.strType == row.strType) == null) staleDuctRows.Add(row);
                        }
                    }
                }

                // Each stale name is removed from every category, not only from the one it was
                // found in.
                foreach (DataStorage pipe in stalePipeRows)
                {
                    foreach (KeyValuePair<string, Dictionary<string, List<DataStorage>>> site in PipeData.GetTable())
                    {
                        PipeData.Remove(site.Key, true, pipe.strType);
                    }
                }
                foreach (DataStorage duct in staleDuctRows)
                {
                    foreach (KeyValuePair<string, Dictionary<string, List<DataStorage>>> site in PipeData.GetTable())
                    {
                        PipeData.Remove(site.Key, false, duct.strType);
                    }
                }

                // 새로운 데이터 추가
                List<DataStorage> newPipeRows = new List<DataStorage>();
                List<DataStorage> newDuctRows = new List<DataStorage>();
                // A document type counts as present only if the first category holds it. Missing
                // types are queued with the default insulation, 25 mm, and the new flag set.
                foreach (Autodesk.Revit.DB.Plumbing.PipeType pipe in pipeCollection)
                {
                    if (PipeData.m_table.First().Value["pipe"].Find(x => x.strType == pipe.Name) == null)
                    {
                        newPipeRows.Add(new DataStorage(pipe.Name, strPipeInsul, 25.0, true));
                    }
                }
                foreach (Autodesk.Revit.DB.Mechanical.DuctType duct in ductCollection)
                {
                    if (PipeData.m_table.First().Value["duct"].Find(x => x.strType == duct.Name) == null)
                    {
                        newDuctRows.Add(new DataStorage(duct.Name, strDuctInsul, 25.0, true));
                    }
                }

                // Each new pipe type is added to every category, and its bore list is filled from
                // the segment sizes. (int)25.0 gives 25 mm for every size.
                foreach (DataStorage ds in newPipeRows)
                {
                    foreach (KeyValuePair<string, Dictionary<string, List<DataStorage>>> site in PipeData.GetTable())
                    {
                        PipeData.Add(site.Key, true, ds.strType, ds.strLaggingType, ds.dblLaggingThickness, ds.bisNew);
                        List<double> dias = Util.GetPipeSegmentSizes(doc, ds.strType);
                        foreach (double dia in dias)
                        {
                            PipeData.Find(site.Key, true, ds.strType).BoreList.Add(new PipeDiameterOfThickness(Unit.WholeMM(dia), (int)ds.dblLaggingThickness));
                        }
                    }
                }
                // New duct types go into every category with the single 25 mm thickness.
                foreach (DataStorage ds in newDuctRows)
                {
                    foreach (KeyValuePair<string, Dictionary<string, List<DataStorage>>> site in PipeData.GetTable())
                    {
                        PipeData.Add(site.Key, false, ds.strType, ds.strLaggingType, ds.dblLaggingThickness, ds.bisNew);
                    }
                }
            }

            // The dialog works on the reconciled data and both name lists. Its results are read
            // back only when it closes with OK.
            InsulationSettings dlg = new InsulationSettings(doc, uidoc, pipeCollection, ductCollection, PipeinsulationCollection, DuctinsulationCollection, PipeData, ref PipeinsulList, ref DuctinsulList);
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // On OK the dialog's table replaces the local one. On any other result nothing is
                // saved and the model is not changed.
                PipeData = dlg.PipeData;
                bKeepInsulation = dlg.bKeepInsulation;
                bApplyPipe = dlg.bApplyPipe;
                bApplyDuct = dlg.bApplyDuct;
                // Settings are written to the file before any model change is made.
                save();

                // Transaction mode is Manual for this command, so every insulation change made by
                // go needs this transaction. All of them go in as one undoable step named
                // "Insulation".
                using (Transaction t = new Transaction(doc))
                {
                    t.Start("Insulation");
                    go();
                    t.Commit();
                }
            }
            return Result.Succeeded;
        }
        public void go()
        {
            string strcategory = Reg.getReg("welbenoInsulationDefaultType");
            // Without picked elements there is nothing to apply.
            if (ielement == null) return;
            foreach (Element el in ielement.ToList())
            {
                Type t = el.GetType();

                // Linked models are matched by exact type and left alone.
                if (typeof(RevitLinkInstance) == t)        // 링크일 때
                {
                }
                else if (el is Pipe) // 파이프 일 때
                {
                    // Pipes and ducts are filtered by their apply flag here. SetInsulation checks
                    // the same flag again.
                    if (bApplyPipe) SetInsulation(el);
                }
                else if (el is Duct)    // 덕트 일 때
                {
                    if (bApplyDuct) SetInsulation(el);
                }
                else if (el is FamilyInstance) // FamilyInstance 일 때
                {
                    // Family instances go through unfiltered, because only SetInsulation knows
                    // whether one counts as pipe or duct from its category.
                    SetInsulation(el);
                }
            }
        }
        /// <summary>
        /// Linear search by name. String.CompareTo is a culture-aware comparison, and a result of 0
        /// counts as equal. The first match is returned, or null when none match.
        /// </summary>
        public Element GetPipeType(string strPipeType)
        {
            foreach (PipeType pt in pipeCollection)
            {
                if (pt.Name.CompareTo(strPipeType) == 0)
                {
                    return pt;
                }
            }
            return null;
        }
        /// <summary>
        /// Same search over the pipe insulation types. SetInsulation uses a null result to mean the
        /// stored lagging type is not in the document.
        /// </summary>
        public Element GetPipeInsulationType(string strInsulationType)
        {
            foreach (PipeInsulationType pit in PipeinsulationCollection)
            {
                if (pit.Name.CompareTo(strInsulationType) == 0)
                {
                    return pit;
                }
            }
            return null;
        }
        /// <summary>
        /// Duct counterpart of the lookup above, with the same null-on-miss rule.
        /// </summary>
        public Element GetDuctInsulationType(string strInsulationType)
        {
            foreach (DuctInsulationType dit in DuctinsulationCollection)
            {
                if (dit.Name.CompareTo(strInsulationType) == 0)
                {
                    return dit;
                }
            }
            return null;
        }


        /// <summary>
        /// Writes the whole settings table to settings.kins in the library folder, creating the
        /// folder first when needed.
        /// </summary>
        public void save()
        {
            String dir = Util.GetPELROLINLibraryFolder("\\Libraries\\Insulation");
            string Path = System.IO.Path.Combine(dir, "settings.kins");
            DirectoryInfo di = new DirectoryInfo(dir);
            if (!di.Exists)
            {
                di.Create();
            }
            // File.CreateText overwrites any earlier file.
            using (StreamWriter file = File.CreateText(Path))
            {
                String json = PipeData.toJson();
                JsonSerializer serializer = new JsonSerializer();
                // Serializing the string from toJson writes it as one quoted JSON string. For
                // example, {"a":1} is stored as "{\"a\":1}". open relies on exactly this wrapping.
                serializer.Serialize(file, json);
            }
        }

        /// <summary>
        /// Loads settings.kins into PipeData when it exists. When the file is absent, PipeData
        /// keeps what it already held.
        /// </summary>
        public void open()
        {
            String dir = Util.GetPELROLINLibraryFolder("\\Libraries\\Insulation");
            string Path = System.IO.Path.Combine(dir, "settings.kins");
            DirectoryInfo di = new DirectoryInfo(dir);
            if (!di.Exists)
            {
                di.Create();
            }
            if (File.Exists(Path))
            {

                using (StreamReader sr = new StreamReader(Path))
                using (JsonTextReader reader = new JsonTextReader(sr))
                {
                    // The file's single token is the quoted string save wrote. JValue.ToString
                    // returns its unescaped content, which LoadJson parses as the table.
                    JValue jsonValue = (JValue)JToken.ReadFrom(reader);
                    PipeData.LoadJson(jsonValue.ToString());
                }
            }
        }

        /// <summary>
        /// Brings one element's insulation in line with the stored row for its type. Pipes and
        /// duct-side elements are handled separately, and fittings and accessories use a connected
        /// pipe or duct. Missing insulation is created when the thickness is above zero. Existing
        /// insulation is retyped and resized, or deleted when the stored thickness is zero or less.
        /// </summary>
        public void SetInsulation(Element el)
        {
            // The category is read from the registry on every call. An empty value stops the
            // method before any change.
            string strcategory = Reg.getReg("welbenoInsulationDefaultType");
            if (strcategory.CompareTo("") == 0)
            { // 설정할 데이터가 없을 때
                return;
            }

            if (el is Pipe) // 파이프 일 때
            {
                if (!bApplyPipe) return;
                // Ids of the insulation already hosted by this pipe decide between updating it and
                // creating a new one.
                ICollection<ElementId> insIds = InsulationLiningBase.GetInsulationIds(doc, el.Id);
                Pipe p = el as Pipe;
                if (insIds.Count > 0)
                {
                    // When keep is set, a pipe that already has insulation is left untouched.
                    if (bKeepInsulation) return;
                    // Each hosted insulation is handled. Ids that are not PipeInsulation are
                    // skipped.
                    foreach (ElementId eid in insIds)
                    {
                        Element elInsul = doc.GetElement(eid);
                        PipeInsulation pipeInsulation = elInsul as PipeInsulation;
                        if (pipeInsulation != null)
                        {
                            // Existing insulation is changed only when the row's lagging type name
                            // matches an insulation type in the document. Otherwise it is left as
                            // it is.
                            if (GetPipeInsulationType(PipeData.Find(strcategory, true, p.PipeType.Name).strLaggingType)?.Id != null)//장비가 설정되어 잇을 때
                            {
                                Parameter outerDiaParam = p.get_Parameter(BuiltInParameter.RBS_PIPE_OUTER_DIAMETER);
                                // The outer diameter is converted from Revit feet to mm and cut to
                                // whole mm, as the stored sizes are, once the conversion's float
                                // noise is rounded off (99.9999999 is 100). A pipe whose size has no
                                // equal entry is left as it is.
                                double dia = Unit.FeetToMM(outerDiaParam.AsDouble());
                                PipeDiameterOfThickness bore = PipeData.Find(strcategory, true, p.PipeType.Name).BoreList.Find(i => i.nDiameter == Unit.WholeMM(dia));
                                if (bore != null)
                                {
                                    // A stored thickness of zero or less means "no insulation" for
                                    // this size, so the existing insulation is deleted rather than
                                    // resized.
                                    if (bore.dblThickness > 0)
                                    {
                                        // The type is changed first, and then the bore's mm
                                        // thickness is written in feet.
                                        elInsul.ChangeTypeId(GetPipeInsulationType(PipeData.Find(strcategory, true, p.PipeType.Name).strLaggingType).Id);
                                        pipeInsulation.Thickness = Unit.MMToFeet(bore.dblThickness);
                                    }
                                    else
                                    {
                                        doc.Delete(eid);
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Without existing insulation, new insulation is created only when the type
                    // resolves, the size has a bore entry, and that entry's thickness is above
                    // zero. A zero thickness creates nothing.
                    if (GetPipeInsulationType(PipeData.Find(strcategory, true, p.PipeType.Name).strLaggingType)?.Id != null)
                    {
                        Parameter outerDiaParam = p.get_Parameter(BuiltInParameter.RBS_PIPE_OUTER_DIAMETER);
                        double dia = Unit.FeetToMM(outerDiaParam.AsDouble());
                        PipeDiameterOfThickness bore = PipeData.Find(strcategory, true, p.PipeType.Name).BoreList.Find(i => i.nDiameter == Unit.WholeMM(dia));
                        if (bore != null)
                        {
                            if (bore.dblThickness > 0)
                            {
                                PipeInsulation.Create(doc, el.Id, GetPipeInsulationType(PipeData.Find(strcategory, true, p.PipeType.Name).strLaggingType).Id, Unit.MMToFeet(bore.dblThickness));
                            }
                        }
                    }
                }
            }
            else if (el is Duct)    // 덕트 일 때
            {
                // Ducts follow the pipe flow, but thickness comes from the row itself, so every
                // size of a duct type gets the same value.
                if (!bApplyDuct) return;
                ICollection<ElementId> insIds = InsulationLiningBase.GetInsulationIds(doc, el.Id);   // 설정된 보온재 연결
                Duct d = el as Duct;

                if (insIds.Count > 0)
                {
                    if (bKeepInsulation) return;
                    foreach (ElementId eid in insIds)
                    {
                        Element elInsul = doc.GetElement(eid);
                        DuctInsulation ductInsulation = elInsul as DuctInsulation;

                        if (ductInsulation != null)
                        {
                            if (GetDuctInsulationType(PipeData.Find(strcategory, false, d.DuctType.Name).strLaggingType)?.Id != null)//장비가 설정되어 잇을 때
                            {
                                // As for pipes, zero or less deletes the existing insulation and a
                                // positive value retypes and resizes it.
                                if (PipeData.Find(strcategory, false, d.DuctType.Name).dblLaggingThickness > 0)
                                {
                                    elInsul.ChangeTypeId(GetDuctInsulationType(PipeData.Find(strcategory, false, d.DuctType.Name).strLaggingType).Id);
                                    ductInsulation.Thickness = Unit.MMToFeet(PipeData.Find(strcategory, false, d.DuctType.Name).dblLaggingThickness);
                                }
                                else
                                {
                                    doc.Delete(eid);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // New duct insulation needs a resolvable type name and a positive thickness.
                    String strType = PipeData.Find(strcategory, false, d.DuctType.Name).strLaggingType;
                    Element insulType = GetDuctInsulationType(strType);
                    if (insulType?.Id != null)
                    {
                        if (PipeData.Find(strcategory, false, d.DuctType.Name).dblLaggingThickness > 0)
                        {
                            DuctInsulation.Create(doc, el.Id, insulType.Id, Unit.MMToFeet(PipeData.Find(strcategory, false, d.DuctType.Name).dblLaggingThickness));
                        }
                    }
                }
            }
            else if (el is FamilyInstance)    // FamilyInstance 일 때
            {
                // These hold the first duct or pipe found next to the fitting or accessory. The
                // category branches below take their settings row from it.
                Duct d = null;
                Pipe p = null;
                FamilyInstance fi = el as FamilyInstance;
                // Only duct and pipe fittings and accessories are searched. Other family instances
                // keep both null and match no branch below, so they are left unchanged.
                if (fi.Category.Id.IntegerValue == (int)BuiltInCategory.OST_DuctFitting
                    || fi.Category.Id.IntegerValue == (int)BuiltInCategory.OST_PipeFitting
                    || fi.Category.Id.IntegerValue == (int)BuiltInCategory.OST_PipeAccessory
                    || fi.Category.Id.IntegerValue == (int)BuiltInCategory.OST_DuctAccessory)
                {
                    ICollection<ElementId> insIds = InsulationLiningBase.GetInsulationIds(doc, el.Id);   // 설정된 보온재 연결
                    // Connectors are tried in the order returned. The first neighbour owned by a
                    // Duct or a Pipe wins. For example, a tee whose first connector meets another
                    // fitting and whose second meets a pipe takes that pipe.
                    List<Connector> co = Util.GetElementConnectors(el);
                    foreach (Connector i in co)
                    {
                        // A null neighbour is an unconnected end and is skipped.
                        Connector cf = Util.GetNextElementConnector(i);
                        if (cf == null) { }
                        else if (cf.Owner != null)
                        {
                            if (cf.Owner is Duct)
                            {
                                d = cf.Owner as Duct;
                                break;
                            }
                            else if (cf.Owner is Pipe)
                            {
                                p = cf.Owner as Pipe;
                                break;
                            }
                        }
                    }
                }

                // A duct fitting uses the neighbouring duct's type row and thickness. Without a
                // duct neighbour, or with duct application off, it is left alone.
                if (fi.Category.Id.IntegerValue == (int)BuiltInCategory.OST_DuctFitting)
                {
                    if (!bApplyDuct) return;
                    if (d == null) return;

                    ICollection<ElementId> insIds = InsulationLiningBase.GetInsulationIds(doc, el.Id);   // 설정된 보온재 연결
                    // Existing insulation is updated or removed exactly as for a straight duct.
                    // Keep leaves it untouched.
                    if (insIds.Count > 0)
                    {
                        if (bKeepInsulation) return;
                        foreach (ElementId eid in insIds)
                        {
                            Element elInsul = doc.GetElement(eid);
                            DuctInsulation ductInsulation = elInsul as DuctInsulation;
                            if (ductInsulation != null)
                            {
                                if (GetDuctInsulationType(PipeData.Find(strcategory, false, d.DuctType.Name).strLaggingType)?.Id != null)//장비가 설정되어 잇을 때
                                {
                                    if (PipeData.Find(strcategory, false, d.DuctType.Name).dblLaggingThickness > 0)
                                    {
                                        elInsul.ChangeTypeId(GetDuctInsulationType(PipeData.Find(strcategory, false, d.DuctType.Name).strLaggingType).Id);
                                        ductInsulation.Thickness = Unit.MMToFeet(PipeData.Find(strcategory, false, d.DuctType.Name).dblLaggingThickness);
                                    }
                                    else
                                    {
                                        doc.Delete(eid);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // New insulation is created only for a resolvable type with a positive
                        // thickness.
                        String strType = PipeData.Find(strcategory, false, d.DuctType.Name).strLaggingType;
                        Element insulType = GetDuctInsulationType(strType);
                        if (insulType?.Id != null)
                        {
                            if (PipeData.Find(strcategory, false, d.DuctType.Name).dblLaggingThickness > 0)
                            {
                                DuctInsulation.Create(doc, el.Id, insulType.Id, Unit.MMToFeet(PipeData.Find(strcategory, false, d.DuctType.Name).dblLaggingThickness));
                            }
                        }
                    }


                }
                else if (fi.Category.Id.IntegerValue == (int)BuiltInCategory.OST_PipeFitting)
                {
                    if (!bApplyPipe) return;
                    if (p == null) return;

                    ICollection<ElementId> insIds = InsulationLiningBase.GetInsulationIds(doc, el.Id);   // 설정된 보온재 연결
                    if (insIds.Count > 0)
                    {
                        if (bKeepInsulation) return;
                        foreach (ElementId eid in insIds)
                        {
                            Element elInsul = doc.GetElement(eid);
                            PipeInsulation pipeInsulation = elInsul as PipeInsulation;
                            if (pipeInsulation != null)
                            {
                                if (GetPipeInsulationType(PipeData.Find(strcategory, true, p.PipeType.Name).strLaggingType)?.Id != null)//장비가 설정되어 잇을 때
                                {
                                    // The bore is matched against the neighbour pipe's outer
                                    // diameter, not the fitting's own size. For example, a reducer
                                    // between a 50 and a 40 pipe takes whichever pipe its
                                    // connector search reached first.
                                    Parameter outerDiaParam = p.get_Parameter(BuiltInParameter.RBS_PIPE_OUTER_DIAMETER);
                                    double dia = Unit.FeetToMM(outerDiaParam.AsDouble());
                                    PipeDiameterOfThickness bore = PipeData.Find(strcategory, true, p.PipeType.Name).BoreList.Find(i => i.nDiameter == Unit.WholeMM(dia));
                                    if (bore != null)
                                    {
                                        if (bore.dblThickness > 0)
                                        {
                                            elInsul.ChangeTypeId(GetPipeInsulationType(PipeData.Find(strcategory, true, p.PipeType.Name).strLaggingType).Id);
                                            pipeInsulation.Thickness = Unit.MMToFeet(bore.dblThickness);
                                        }
                                        else
                                        {
                                            // Zero or less thickness for that size removes the
                                            // fitting's insulation.
                                            doc.Delete(eid);
                                        }
                                    }

                                }
                            }
                        }
                    }
                    else
                    {
                        // Creation follows the straight-pipe rule: a resolved type, a matching
                        // bore, and a thickness above zero.
                        String strType = PipeData.Find(strcategory, true, p.PipeType.Name).strLaggingType;
                        Element insulType = GetPipeInsulationType(strType);
                        if (insulType?.Id != null)
                        {
                            Parameter outerDiaParam = p.get_Parameter(BuiltInParameter.RBS_PIPE_OUTER_DIAMETER);
                            double dia = Unit.FeetToMM(outerDiaParam.AsDouble());
                            PipeDiameterOfThickness bore = PipeData.Find(strcategory, true, p.PipeType.Name).BoreList.Find(i => i.nDiameter == Unit.WholeMM(dia));
                            if (bore != null)
                            {
                                if (bore.dblThickness > 0)
                                {
                                    PipeInsulation.Create(doc, el.Id, insulType.Id, Unit.MMToFeet(bore.dblThickness));
                                }
                            }

                        }
                    }

                }
                else if (fi.Category.Id.IntegerValue == (int)BuiltInCategory.OST_PipeAccessory)
                {
                    // A pipe accessory follows the same rules as a pipe fitting and takes its size
                    // and row from the neighbouring pipe.
                    if (!bApplyPipe) return;
                    if (p == null) return;

                    ICollection<ElementId> insIds = InsulationLiningBase.GetInsulationIds(doc, el.Id);   // 설정된 보온재 연결
                    if (insIds.Count > 0)
                    {
                        if (bKeepInsulation) return;
                        foreach (ElementId eid in insIds)
                        {
                            Element elInsul = doc.GetElement(eid);
                            PipeInsulation pipeInsulation = elInsul as PipeInsulation;
                            if (pipeInsulation != null)
                            {
                                if (GetPipeInsulationType(PipeData.Find(strcategory, true, p.PipeType.Name).strLaggingType)?.Id != null)//장비가 설정되어 잇을 때
                                {
                                    // The diameter comes from the attached pipe, converted from
                                    // feet to mm and cut to whole mm, and must equal a stored size.
                                    Parameter outerDiaParam = p.get_Parameter(BuiltInParameter.RBS_PIPE_OUTER_DIAMETER);
                                    double dia = Unit.FeetToMM(outerDiaParam.AsDouble());
                                    PipeDiameterOfThickness bore = PipeData.Find(strcategory, true, p.PipeType.Name).BoreList.Find(i => i.nDiameter == Unit.WholeMM(dia));
                                    if (bore != null)
                                    {
                                        if (bore.dblThickness > 0)
                                        {
                                            elInsul.ChangeTypeId(GetPipeInsulationType(PipeData.Find(strcategory, true, p.PipeType.Name).strLaggingType).Id);
                                            pipeInsulation.Thickness = Unit.MMToFeet(bore.dblThickness);
                                        }
                                        else
                                        {
                                            // A size whose bore thickness is zero or less loses
                                            // its insulation.
                                            doc.Delete(eid);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // New accessory insulation needs a resolved type, a matching bore, and a
                        // positive thickness.
                        String strType = PipeData.Find(strcategory, true, p.PipeType.Name).strLaggingType;
                        Element insulType = GetPipeInsulationType(strType);
                        if (insulType?.Id != null)
                        {
                            Parameter outerDiaParam = p.get_Parameter(BuiltInParameter.RBS_PIPE_OUTER_DIAMETER);
                            double dia = Unit.FeetToMM(outerDiaParam.AsDouble());
                            PipeDiameterOfThickness bore = PipeData.Find(strcategory, true, p.PipeType.Name).BoreList.Find(i => i.nDiameter == Unit.WholeMM(dia));
                            if (bore != null)
                            {
                                if (bore.dblThickness > 0)
                                {
                                    PipeInsulation.Create(doc, el.Id, insulType.Id, Unit.MMToFeet(bore.dblThickness));
                                }
                            }
                        }
                    }
                }
                else if (fi.Category.Id.IntegerValue == (int)BuiltInCategory.OST_DuctAccessory)
                {
                    // A duct accessory follows the duct fitting rules, using the neighbouring
                    // duct's single thickness.
                    if (!bApplyDuct) return;
                    if (d == null) return;

                    ICollection<ElementId> insIds = InsulationLiningBase.GetInsulationIds(doc, el.Id);   // 설정된 보온재 연결
                    if (insIds.Count > 0)
                    {
                        if (bKeepInsulation) return;
                        foreach (ElementId eid in insIds)
                        {
                            Element elInsul = doc.GetElement(eid);
                            DuctInsulation ductInsulation = elInsul as DuctInsulation;
                            if (ductInsulation != null)
                            {
                                if (GetDuctInsulationType(PipeData.Find(strcategory, false, d.DuctType.Name).strLaggingType)?.Id != null)//장비가 설정되어 잇을 때
                                {
                                    if (PipeData.Find(strcategory, false, d.DuctType.Name).dblLaggingThickness > 0)
                                    {
                                        elInsul.ChangeTypeId(GetDuctInsulationType(PipeData.Find(strcategory, false, d.DuctType.Name).strLaggingType).Id);
                                        ductInsulation.Thickness = Unit.MMToFeet(PipeData.Find(strcategory, false, d.DuctType.Name).dblLaggingThickness);
                                    }
                                    else
                                    {
                                        // Zero or less thickness deletes the accessory's existing
                                        // insulation.
                                        doc.Delete(eid);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Insulation is created only when the type name resolves and the thickness
                        // is above zero.
                        String strType = PipeData.Find(strcategory, false, d.DuctType.Name).strLaggingType;
                        Element insulType = GetDuctInsulationType(strType);
                        if (insulType?.Id != null)
                        {
                            if (PipeData.Find(strcategory, false, d.DuctType.Name).dblLaggingThickness > 0)
                            {
                                DuctInsulation.Create(doc, el.Id, insulType.Id, Unit.MMToFeet(PipeData.Find(strcategory, false, d.DuctType.Name).dblLaggingThickness));
                            }
                        }
                    }
                }
            }
        }
    }
}
