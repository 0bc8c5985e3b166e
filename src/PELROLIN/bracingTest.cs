/*
 * Revit external command that places one bracing family instance on a pipe the user picks. Execute
 * gets the family type by loading it from a version-specific library folder, or else by finding an
 * already loaded family by name. It then asks for a pipe and, in one transaction, calls
 * LevelProcess, which puts a horizontal reference plane through the picked point, places the
 * instance along the pipe and lets SetFamilyOpt size it. The document fields are assigned only in
 * Execute, and the helper methods rely on that.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.Attributes;

using System.Diagnostics;
using WELBENO.Utils;

using RELine = Autodesk.Revit.DB.Reference;
using RE = Autodesk.Revit.DB.Reference;
using RPoint = Autodesk.Revit.DB.Point;
using Newtonsoft.Json;

namespace PELROLIN
{
    [Transaction(TransactionMode.Manual)]
    public class bracingTest : IExternalCommand
    {

        UIApplication uiapp;
        UIDocument uidoc;
        Autodesk.Revit.DB.Document doc;
        Autodesk.Revit.Creation.Application creApp;
        Autodesk.Revit.Creation.Document creDoc;


        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {

            uiapp = commandData.Application;            
            uidoc = uiapp.ActiveUIDocument;
            Autodesk.Revit.ApplicationServices.Application app = uiapp.Application;
            doc = uidoc.Document;
            
            creApp = uiapp.Application.Create;
            creDoc = doc.Create;

            Autodesk.Revit.DB.View activeView = doc.ActiveView;

        
            try
            {
                // Loading happens before the main transaction starts because LoadFamilys commits a
                // transaction of its own, which cannot run while another one is open.
                FamilySymbol famsym = LoadFamilys("횡방향버팀대.rfa", null);
                // On null, the fallback looks for an already loaded family with this name; if that
                // also finds nothing, famsym.Activate below throws and the command returns Failed.
                if (famsym == null)
                    famsym = getNameByFamily("횡방향버팀대");

                // Pressing Esc here raises OperationCanceledException, which maps to
                // Result.Cancelled; picking an element that is not a pipe leaves hostPipe null,
                // and the next line then throws, giving Result.Failed.
                Reference pipRef = commandData.Application.ActiveUIDocument.Selection.PickObject(ObjectType.Element, "볼트 설치할 배관 선택 : ");
                Pipe hostPipe = doc.GetElement(pipRef) as Pipe;

                Curve locCurv = (hostPipe.Location as LocationCurve).Curve;
                IntersectionResult iresult = locCurv.Project(pipRef.GlobalPoint);

                XYZ p = iresult.XYZPoint;
                XYZ startPoint = null;
                XYZ endPoint = null;
                Util.GetStartEndPoint(hostPipe, ref startPoint, ref endPoint);
                XYZ dir_normal = (endPoint - startPoint).Normalize();
                XYZ dir_normal2 = (startPoint - endPoint).Normalize();
                XYZ vector_Z = XYZ.BasisZ;

                using (Transaction trans = new Transaction(doc))
                {
                    trans.Start("process");
                    famsym.Activate();
                    LevelProcess(pipRef, "레벨 1", famsym, hostPipe);
                    trans.Commit();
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
            return Result.Succeeded;
        }
        
        /// <summary>
        /// Places the bracing at the point on the pipe's centerline nearest the pick point and
        /// returns true whenever it finishes, since errors surface as exceptions. It must be called
        /// inside an open transaction.
        /// </summary>
        public bool LevelProcess(Reference PipeRef, string setLevelName, FamilySymbol bracing, Pipe PipeHost)
        {
            bool bTransaction = true;
            FamilyInstance bracingIt = null;
            IntersectionResult iresult = new IntersectionResult();

            #region 그룹

            #region Level

            Pipe pickPipe = doc.GetElement(PipeRef) as Pipe;
            Curve locCurv = (pickPipe.Location as LocationCurve).Curve;

            // Projecting the raw pick point onto the location curve moves it onto the pipe axis,
            // so the bracing sits on the centerline.
            iresult = locCurv.Project(PipeRef.GlobalPoint);

            XYZ p = iresult.XYZPoint;
            XYZ startPoint = null;
            XYZ endPoint = null;
            Util.GetStartEndPoint(pickPipe, ref startPoint, ref endPoint);
            Level LevelSetting = null;
            LevelSetting = Util.GetLevel(doc, setLevelName);


            #region reference plane

            // All three points share p.Z and differ only along X or Y, so the plane through them
            // is horizontal at the pipe's height.
            XYZ TestPoint = new XYZ(p.X + Unit.MMToFeet(10), p.Y, p.Z);
            XYZ TestPoint2 = new XYZ(p.X, p.Y, p.Z);
            XYZ TestPoint3 = new XYZ(p.X, p.Y + Unit.MMToFeet(10), p.Z);
            ReferencePlane newRefPla = doc.Create.NewReferencePlane2(TestPoint3, TestPoint2, TestPoint, doc.ActiveView);

            #endregion
            #endregion
            // The instance is hosted on that plane, and its reference direction is the unit vector
            // from the pipe's start to its end, which aligns it with the pipe.
            bracingIt = doc.Create.NewFamilyInstance(newRefPla.GetReference(),
                p, (endPoint - startPoint).Normalize(), bracing);


            #endregion 


            // Regenerating brings the new instance up to date before SetFamilyOpt reads and writes
            // its parameters.
            doc.Regenerate();

            SetFamilyOpt(bracingIt, pickPipe, LevelSetting);


            return bTransaction;
        }

        /// <summary>
        /// Writes three instance parameters; each one is skipped without error when the family does
        /// not define it.
        /// </summary>
        private void SetFamilyOpt(FamilyInstance bracing, Pipe pickPipe, Level setLevel)
        {

            Autodesk.Revit.DB.Definition def = null;
            //insulation 두께
            double insThick = Util.GetPipeInsulationThickness(doc, pickPipe);

   
            //배관경 
            def = GetDefinition(bracing, "BCoverInRad");
            if (def != null)
            {
                Autodesk.Revit.DB.Parameter para = bracing.get_Parameter(def);

                if(para != null)
                    para.Set((pickPipe.Diameter / 2.0) + insThick);
            }

            def = GetDefinition(bracing, "PipeAngle");
            if (def != null)
            {
                Autodesk.Revit.DB.Parameter para = bracing.get_Parameter(def);

                if (para != null)
                    para.Set(Util.DTR(45));
            }

            //버팀대 길이
            def = GetDefinition(bracing, "Totaldist");
            if (def != null)
            {
                Autodesk.Revit.DB.Parameter para = bracing.get_Parameter(def);

                if (para != null)
                    para.Set(Unit.MMToFeet(1000));
            }

        }

        /// <summary>
        /// Returns the Definition of the parameter with this name, or null if there is none; the
        /// assert runs only in debug builds, so with duplicates a release build takes the first.
        /// </summary>
        private static Definition GetDefinition(Element elem, string parameter_name)
        {
            IList<Parameter> parameters = elem.GetParameters(parameter_name);
            int n = parameters.Count;
            Debug.Assert(1 >= n, "expected maximum one shared parameters" + "named " + parameter_name);

            Definition definition = ( 0 == n ) ? null: parameters[0].Definition;
            return definition;
        }


        /// <summary>
        /// Builds the path from the library folder, the Revit version number and famroot, so each
        /// Revit version reads its own file. Returns the loaded family's first type, or null if
        /// loading fails or the family has no types.
        /// </summary>
        private Autodesk.Revit.DB.FamilySymbol LoadFamilys(string famroot, string famname)
        {
            string vernum = this.doc.Application.VersionNumber.ToString();
            string localFolder = WELBENO.Utils.Util.GetPELROLINLibraryFolder("Libraries\\Bracing");

            //현재 뷰의 레벨 가져옴
            Autodesk.Revit.DB.Level level = this.doc.GetElement(this.doc.ActiveView.LevelId) as Autodesk.Revit.DB.Level;

            Autodesk.Revit.DB.FamilySymbol famsym = null;

            string sourceFam = localFolder + "\\" + vernum + "\\" + famroot;
            string templateFam = famname;


            //패밀리 로드
            Autodesk.Revit.DB.Family loadedFam = null;
            bool isloaded = false;
            using (Autodesk.Revit.DB.Transaction trans = new Autodesk.Revit.DB.Transaction(this.doc))
            {
                trans.Start("LoadFamily");
                isloaded = this.doc.LoadFamily(sourceFam, out loadedFam);
                trans.Commit();
            }

            if (isloaded)
            {

                var typeIds = loadedFam.GetFamilySymbolIds();
                List<string> names = new List<string>();

                if (typeIds.Count() == 0)
                {
                    return null;
                }
                else
                {
                    famsym = this.doc.GetElement(typeIds.ElementAt<ElementId>(0)) as Autodesk.Revit.DB.FamilySymbol;

                }

            }
            return famsym;
        }

        /// <summary>
        /// Scans every family type in the document in turn, skipping those with no category, and
        /// returns the first whose family name exactly equals name; returns null when none matches.
        /// </summary>
        private Autodesk.Revit.DB.FamilySymbol getNameByFamily(string name)
        {
            

            List<Autodesk.Revit.Creation.FamilyInstanceCreationData> familyCreationDatas = new List<Autodesk.Revit.Creation.FamilyInstanceCreationData>();
            Autodesk.Revit.DB.FilteredElementCollector fec = new FilteredElementCollector(this.doc);
            ICollection<Element> collector = fec.OfClass(typeof(Autodesk.Revit.DB.FamilySymbol)).ToElements();
            Autodesk.Revit.DB.FamilySymbol elefamType;
            Autodesk.Revit.DB.FamilySymbol retFam = null;

            foreach (Autodesk.Revit.DB.Element item in collector)
            {
                elefamType = item as Autodesk.Revit.DB.FamilySymbol;
                if (elefamType.Category != null)
                {

                    if (name == elefamType.Family.Name)
                    {
                        retFam = elefamType;
                        break;
                    }

                }

            }

            return retFam;
        }




    }
}
