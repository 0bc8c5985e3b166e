/*
 * Moves a set of picked pipes so that the clear gap between neighbours matches a spacing entered
 * in a dialog, working outward from a picked reference pipe. Execute reads each pipe's outer
 * diameter and insulation in millimetres and projects the reference midpoint onto each pipe's
 * axis. It sorts the pipes into right/left lists by plan distance and into up/down lists by
 * offset. The SetOffset dialog supplies the spacing and a mode index. In one transaction, changed
 * insulation is written first, then MoveHorizontalProcess or MoveVerticalProcess computes each
 * pipe's current gap and shifts it along the chain. Static fields carry the document, reference
 * pipe and lists between these steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using WELBENO.Utils;
using PELROLIN.Revit.Tools;
using PELROLIN.Revit.Tools.Cmd;
using Autodesk.Revit.Attributes;
using MovePipeInfo = PELROLIN.Revit.Tools.Cmd.PipeMatchInterval.MovePipeInfo;
using SetOffset = PELROLIN.Revit.Tools.Cmd.PipeMatchInterval.SetOffset;

namespace PELROLIN
{
    /// <summary>
    /// Manual mode means Revit opens no transaction for this command, so Execute must start and
    /// commit its own before any model change.
    /// </summary>
    [TransactionAttribute(TransactionMode.Manual)]
    public class PipeMatchInterval : IExternalCommand
    {
        private Autodesk.Revit.ApplicationServices.Application app = null;
        /// <summary>
        /// Restricts both pick prompts in Execute to pipe elements, so the later casts to Pipe are
        /// expected to succeed.
        /// </summary>
        public class PipeSelectionFilter : ISelectionFilter
        {
            public bool AllowElement(Element element)
            {
                // Some elements have no category, so the null check must come before reading
                // Category.Id or the filter would throw during picking.
                if (element.Category == null)
                    return false;
                else if (element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_PipeCurves) // Pipe Curves
                    return true;
                else return false;
            }

            /// <summary>
            /// Returning false blocks picking of faces, edges or points; only whole elements
            /// accepted by AllowElement can be chosen.
            /// </summary>
            public bool AllowReference(Reference refer, XYZ point)
            {
                return false;
            }
        }
        UIApplication uiapp;
        UIDocument uidoc;
        /// <summary>
        /// Static so that MoveHorizontalProcess, MoveVerticalProcess and the move calls inside them
        /// reach the same document Execute captured.
        /// </summary>
        public static Document doc = null;
        /// <summary>
        /// Static lists outlive a single command run in the same session, which is why Execute
        /// clears each one before refilling it.
        /// </summary>
        public static List<Pipe> movePipeList = new List<Pipe>();
        /// <summary>
        /// GetPipesDistanceMM reads this field, so it only works after Execute has set the
        /// reference pipe.
        /// </summary>
        public static Pipe dirPipe = null;
        /// <summary>
        /// One entry per picked pipe, holding the projected point, sizes in mm and plan distance
        /// from the reference midpoint.
        /// </summary>
        public static List<MovePipeInfo> mpiList = new List<MovePipeInfo>();
        /// <summary>
        /// Right/Left split the picked pipes by side in plan and Up/Down by height; every picked
        /// pipe except the reference lands in one of each pair.
        /// </summary>
        public static List<MovePipeInfo> RightMpiLst = new List<MovePipeInfo>();
        public static List<MovePipeInfo> LeftMpiLst = new List<MovePipeInfo>();
        public static List<MovePipeInfo> UpMpiLst = new List<MovePipeInfo>();
        public static List<MovePipeInfo> DownMpiLst = new List<MovePipeInfo>();
        /// <summary>
        /// Stands for the reference pipe; it is the first "previous" pipe when gaps are chained
        /// outward.
        /// </summary>
        public static MovePipeInfo dirMpi = new MovePipeInfo();
        public static double dirPipeInsul = 0.0;
        public static double userPipeInsulCri = 0.0;
   

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                // When the WorkMain instance is not valid the command ends as Succeeded without
                // prompting or changing anything.
                if (!WorkMain.GetInstance().IsValid)
                    return Result.Succeeded;

                // Without a document there is nothing to pick from, so the command fails with a
                // message instead of proceeding.
                if (commandData.Application.ActiveUIDocument.Document == null)
                {
                    message = "현재 활성화된 뷰가 없습니다.";
                    return Result.Failed;
                }

                uiapp = commandData.Application;
                uidoc = uiapp.ActiveUIDocument;
                app = uiapp.Application;
                doc = uidoc.Document;

                // Multi-pick of the pipes to reposition; the filter limits the choice to pipe
                // curves.
                IList<Reference> moveElerf = uidoc.Selection.PickObjects(ObjectType.Element, new PipeSelectionFilter(), "위치 바꿀 배관 선택: ");
                movePipeList.Clear();
                foreach (Reference elerf in moveElerf)
                {
                    // A null reference ends the command as Cancelled before any list is touched.
                    if (elerf == null)
                    {
                        return Result.Cancelled;
                    }
                    Pipe pipe = doc.GetElement(elerf.ElementId) as Pipe;
                    movePipeList.Add(pipe);
                }
                // The reference pipe may also be one of the pipes picked above; the classification
                // loops below keep it out of the move lists.
                Reference dirErf = uidoc.Selection.PickObject(ObjectType.Element, new PipeSelectionFilter(), "기준 배관 선택: ");
                if (dirErf == null)
                {
                    return Result.Failed;
                }                
                dirPipe = doc.GetElement(dirErf.ElementId) as Pipe;


                List<Connector> connectors = Util.GetElementConnectors(dirPipe);
                Parameter pipeD = dirPipe.get_Parameter(BuiltInParameter.RBS_PIPE_OUTER_DIAMETER);
                // All distance math in this class is done in millimetres; values go back to feet
                // only when passed to Revit calls.
                double dirPipeOuterDia = Unit.FeetToMM(pipeD.AsDouble());
                Parameter pipeInsul = dirPipe.get_Parameter(BuiltInParameter.RBS_REFERENCE_INSULATION_THICKNESS);
                 dirPipeInsul = Unit.FeetToMM(pipeInsul.AsDouble());

                LocationCurve dirLocation = dirPipe.Location as LocationCurve;
                Line dirLine = dirLocation.Curve as Line;

                XYZ startP = null;
                XYZ endP = null;
                Util.GetStartEndPoint(dirPipe, ref startP, ref endP);

                // The plan version of the midpoint is the anchor for horizontal measuring and
                // moving; the 3D midpoint is kept for vertical work.
                XYZ dirPipeMidPt = Util.Midpoint(startP, endP);
                XYZ dirPipeMidPtZ0 = Util.PointZ0(dirPipeMidPt);
                double dirPipeOffset = dirPipe.get_Parameter(BuiltInParameter.RBS_OFFSET_PARAM).AsDouble();
                double movePipeOffset = movePipeList[0].get_Parameter(BuiltInParameter.RBS_OFFSET_PARAM).AsDouble();
                
                // Clearing here matters because the lists are static and would otherwise keep
                // pipes from an earlier run.
                mpiList.Clear();
                RightMpiLst.Clear();
                LeftMpiLst.Clear();
                UpMpiLst.Clear();
                DownMpiLst.Clear();

                //기준선과 교차점
                foreach (Pipe pipe in movePipeList)
                {
                    XYZ pipeStart = null;
                    XYZ pipeEnd = null;
                    Util.GetStartEndPoint(pipe, ref pipeStart, ref pipeEnd);

                  // An unbound axis lets the projection land even where a pipe ends before the
                  // perpendicular through the reference midpoint.
                  Line movePipeLine =Line.CreateUnbound(pipeStart, (pipeEnd - pipeStart).Normalize());
                  // Project gives the closest point on the axis. For pipes parallel to each other
                  // these points lie on one perpendicular line through the reference midpoint, so
                  // distances between them are centre-to-centre spacings.
                  IntersectionResult interResult = movePipeLine.Project(dirPipeMidPtZ0);

                  XYZ interPt = interResult.XYZPoint;
                  XYZ interZ0Pt = Util.PointZ0(interPt);

                  MovePipeInfo mpi = new MovePipeInfo();
                  mpi.PipeToMove = pipe;

                  mpi.InterPt = interPt;
                  mpi.InterZ0Pt = interZ0Pt;

                  Parameter offset = pipe.get_Parameter(BuiltInParameter.RBS_OFFSET_PARAM);
                  mpi.Offset = Unit.FeetToMM(offset.AsDouble());

                  Parameter ND = pipe.get_Parameter(BuiltInParameter.RBS_PIPE_DIAMETER_PARAM);
                  mpi.NormalDiameter = Unit.FeetToMM(ND.AsDouble());

                  Parameter OD = pipe.get_Parameter(BuiltInParameter.RBS_PIPE_OUTER_DIAMETER);
                  mpi.OuterDia = Unit.FeetToMM(OD.AsDouble());
                  // A rounded copy of the outer diameter to one decimal; the gap math below uses
                  // the unrounded value.
                  mpi.OuterDiaRound = Math.Round(mpi.OuterDia, 1);

                  Parameter ThickInsul = pipe.get_Parameter(BuiltInParameter.RBS_REFERENCE_INSULATION_THICKNESS);
                  mpi.InsultionThick = Unit.FeetToMM(ThickInsul.AsDouble());

                  // Plan distance in mm from the reference midpoint, e.g. a pipe whose projected
                  // point lies 0.984 ft away gets about 300.
                  mpi.DistanceFromCri = Unit.FeetToMM(mpi.InterZ0Pt.DistanceTo(dirPipeMidPtZ0));

                  mpiList.Add(mpi);
                }

            
                // Sorting by plan distance here means later lists built from mpiList start roughly
                // nearest first.
                mpiList.Sort((x, y) => x.DistanceFromCri.CompareTo(y.DistanceFromCri));

                // Default reference entry for when the reference pipe was not among the picked
                // pipes; its user thickness starts equal to the current one, so no insulation
                // change is made unless something alters it.
                dirMpi = new MovePipeInfo();
                dirMpi.PipeToMove = dirPipe;
                dirMpi.OuterDia = dirPipeOuterDia;
                dirMpi.InsultionThick = dirPipeInsul;
                dirMpi.UserInsultionThick = dirPipeInsul;

                foreach (MovePipeInfo mpi in mpiList)
                {
                    // The reference pipe can also be among the picked pipes. It becomes dirMpi, so
                    // it is never moved and never sits in a side list. If it was not picked,
                    // dirMpi keeps the values built from the reference pipe above.
                    if (dirPipe.Id.Equals(mpi.PipeToMove.Id))
                    {
                        dirMpi = mpi;
                    }
                    else if (Util.isRightPoint(mpi.InterZ0Pt, startP, endP))
                        RightMpiLst.Add(mpi);
                    else
                        LeftMpiLst.Add(mpi);
                }

                // Nearest-first order is required: MoveHorizontalProcess measures each pipe
                // against the one before it in the list.
                RightMpiLst.Sort((x, y) => x.DistanceFromCri.CompareTo(y.DistanceFromCri));
                LeftMpiLst.Sort((x, y) => x.DistanceFromCri.CompareTo(y.DistanceFromCri));


                // Second pass over the same pipes for the vertical mode; a pipe can be in a side
                // list and in a height list at once.
                foreach (MovePipeInfo mpi in mpiList)
                {
                    if (dirPipe.Id.Equals(mpi.PipeToMove.Id))
                    {
                        dirMpi = mpi;
                    }
                    else if (dirPipeMidPt.Z < mpi.InterPt.Z)
                        UpMpiLst.Add(mpi);
                    else
                        DownMpiLst.Add(mpi);
                }
                // Up is ascending and Down, after Reverse, descending by offset, so with offsets
                // taken from a common level both lists run from the reference outward.
                UpMpiLst.Sort((x, y) => x.Offset.CompareTo(y.Offset));
                DownMpiLst.Sort((x, y) => x.Offset.CompareTo(y.Offset));
                DownMpiLst.Reverse();





                //배관 사이의 길이가 결정된다. 250910.
                SetOffset dlg = new SetOffset();           
                // The dialog receives the document before it is shown modally.
                dlg.doc = doc;
                dlg.ShowDialog();
                // Spacing and mode are read before the confirmation check; if the dialog was not
                // confirmed they are simply discarded.
                double userInterval = dlg.offsetValue;
                int radBtnIdx = dlg.m_RadIdx;
                
                if (!dlg.isConfirmed)
                {
                    return Result.Cancelled;
                }

                
                // One transaction so that insulation edits and moves undo as a single step; if an
                // exception escapes before Commit, disposing the started transaction rolls it
                // back.
                using (Transaction tr = new Transaction(doc))
                {
                    tr.Start("Start");

                    // Insulation is rewritten only where UserInsultionThick differs from the
                    // thickness read at pick time, converting the mm value back to feet.
                    if (dirMpi.InsultionThick != dirMpi.UserInsultionThick)
                    {

                        Util.SetPipeInsulationThickness(doc, dirMpi.PipeToMove, Unit.MMToFeet(dirMpi.UserInsultionThick));

                    }

                    // Mode 0 works on the right/left lists, mode 1 on the up/down lists; any other
                    // index commits only a change to the reference pipe's insulation.
                    if (radBtnIdx == 0)
                    {
                        foreach (MovePipeInfo mpi in RightMpiLst)
                        {
                            if (mpi.InsultionThick != mpi.UserInsultionThick)
                            {
                                Util.SetPipeInsulationThickness(doc, mpi.PipeToMove, Unit.MMToFeet(mpi.UserInsultionThick));

                            }
                        }

                        //보온피 치수 설정
                        foreach (MovePipeInfo mpi in LeftMpiLst)
                        {
                            if (mpi.InsultionThick != mpi.UserInsultionThick)
                            {
                                Util.SetPipeInsulationThickness(doc, mpi.PipeToMove, Unit.MMToFeet(mpi.UserInsultionThick));

                            }
                        }

                        // Insulation is written before the move pass, which works only from the mm
                        // values stored in each MovePipeInfo.
                        MoveHorizontalProcess(dlg, RightMpiLst, LeftMpiLst, dirMpi, dirPipeMidPtZ0);

                    }
                    else if (radBtnIdx == 1)
                    {
                        foreach (MovePipeInfo mpi in UpMpiLst)
                        {
                            if (mpi.InsultionThick != mpi.UserInsultionThick)
                            {
                                Util.SetPipeInsulationThickness(doc, mpi.PipeToMove, Unit.MMToFeet(mpi.UserInsultionThick));

                            }
                        }
                        foreach (MovePipeInfo mpi in DownMpiLst)
                        {
                            if (mpi.InsultionThick != mpi.UserInsultionThick)
                            {
                                Util.SetPipeInsulationThickness(doc, mpi.PipeToMove, Unit.MMToFeet(mpi.UserInsultionThick));

                            }
                        }

                        MoveVerticalProcess(dlg, UpMpiLst, DownMpiLst, dirMpi, dirPipeMidPt);

                    }

                    // Commit makes all insulation changes and moves from this run permanent
                    // together.
                    tr.Commit();
                }

            }
            catch (Exception e)
            {
                // Any exception, including one from a pick call, is shown in a message box, and
                // the method then still returns Succeeded.
                System.Windows.Forms.MessageBox.Show(e.Message);
            }
            return Result.Succeeded;
        }

        /// <summary>
        /// Returns the smallest entry by a linear scan; an empty list throws on the first index.
        /// </summary>
        public double GetMinValue(List<double> doubleList)
        {
            double minValue = doubleList[0];
            for (int i = 0; i < doubleList.Count(); i++)
            {
                if (minValue > doubleList[i])
                {
                    minValue = doubleList[i];
                }
            }
            return minValue;
        }
        /// <summary>
        /// Converts radians to degrees by multiplying by 180/π.
        /// </summary>
        public double RTD(double radian)
        {
            return radian * 57.29577951308232;
        }
        /// <summary>
        /// Two passes per side. The first chains outward from the reference and stores each pipe's
        /// current clear gap to its inner neighbour in Distance. The second turns that gap into a
        /// shift along the direction from the pipe toward the reference midpoint.
        /// </summary>
        public void MoveHorizontalProcess(SetOffset dlg, List<MovePipeInfo> RightInfoLst, List<MovePipeInfo> LeftInfoLst, MovePipeInfo dirMpi, XYZ dirPipeMidPt)
        {

            // The chain starts at the reference: the first pipe's gap is measured against dirMpi
            // and the reference midpoint.
            XYZ previousPt = dirPipeMidPt;
            MovePipeInfo previousMpi = dirMpi;
            foreach (MovePipeInfo item in RightInfoLst)
            {
                //지름: 입력값이 없이 피복 두께를 증감 한 경우
                double dist = Unit.FeetToMM(item.InterZ0Pt.DistanceTo(previousPt)); //1. 기준 점 간의 거리 2. mepModelCurves(3D 선)간의 거리
                double distBtwPipes = 0;

                // Both branches use the previous pipe's user thickness, since it equals the
                // original when unchanged; the current pipe counts with its pick-time thickness,
                // and its own change is handled in the move pass.
                if (previousMpi.InsultionThick != previousMpi.UserInsultionThick)
                {
                    // Example: centres 300 mm apart, current OD 60, previous OD 40, insulation 25
                    // and 20 give 300 − (30 + 20 + 25 + 20) = 205 mm clear.
                    distBtwPipes = dist - (item.OuterDia / 2.0 + previousMpi.OuterDia / 2.0 + item.InsultionThick + previousMpi.UserInsultionThick);

                }
                else
                    distBtwPipes = dist - (item.OuterDia / 2.0 + previousMpi.OuterDia / 2.0 + item.InsultionThick + previousMpi.InsultionThick);

                // The next pipe is measured from this pipe's projected point, so gaps are
                // neighbour to neighbour, not all from the reference.
                item.Distance = distBtwPipes;
                previousMpi = item;
                previousPt = item.InterZ0Pt;
            }

            // The left side restarts its chain from the reference.
            previousPt = dirPipeMidPt;
            previousMpi = dirMpi;
            foreach (MovePipeInfo item in LeftInfoLst)
            {
                //지름: 입력값이 없이 피복 두께를 증감 한 경우
                double dist = Unit.FeetToMM(item.InterZ0Pt.DistanceTo(previousPt)); //1. 기준 점 간의 거리 2. mepModelCurves(3D 선)간의 거리                                                                                 
                double distBtwPipes = 0;

                if (previousMpi.InsultionThick != previousMpi.UserInsultionThick)
                {
                    distBtwPipes = dist - (item.OuterDia / 2.0 + previousMpi.OuterDia / 2.0 + item.InsultionThick + previousMpi.UserInsultionThick);

                }
                else
                    distBtwPipes = dist - (item.OuterDia / 2.0 + previousMpi.OuterDia / 2.0 + item.InsultionThick + previousMpi.InsultionThick);

                item.Distance = distBtwPipes;
                previousMpi = item;
                previousPt = item.InterZ0Pt;
            }


            // The move pass only runs in horizontal mode.
            if (dlg.m_RadIdx == 0)
            {

                // prevShift carries how far the inner neighbour moved toward the reference, so
                // each pipe also moves that much to keep its measured gap before its own
                // correction.
                double prevShift = 0.0;
                foreach (MovePipeInfo item in RightMpiLst)
                {
                    double insulOffset = 0;
                    // Unit vector from the pipe toward the reference midpoint; a positive shift
                    // closes the gap and a negative one opens it.
                    XYZ rightDir = (dirPipeMidPt - item.InterZ0Pt).Normalize();
                    // Both branches equal Distance − spacing + prevShift − (new − old thickness):
                    // thicker insulation moves the pipe less, thinner moves it more.
                    if (item.UserInsultionThick != item.InsultionThick)
                    {
                        if (item.UserInsultionThick > item.InsultionThick)
                            insulOffset = item.Distance - dlg.offsetValue + prevShift -(item.UserInsultionThick - item.InsultionThick) ;
                        else
                            insulOffset = item.Distance - dlg.offsetValue + prevShift + (item.InsultionThick - item.UserInsultionThick) ;

                    }
                    else
                        insulOffset = item.Distance - dlg.offsetValue + prevShift ;

                   
                    

                    // Example: Distance 205, spacing 100, prevShift 0 and no insulation change
                    // give a 105 mm move toward the reference; if the next pipe's Distance is 150,
                    // it moves 150 − 100 + 105 = 155 mm.
                    XYZ movingPt = Util.Polar(item.InterZ0Pt, rightDir, Unit.MMToFeet(insulOffset));
                    // The translation is the offset between the polar point and the projected
                    // point, applied to the whole pipe.
                    XYZ movingDist = movingPt - item.InterZ0Pt;
                    ElementTransformUtils.MoveElement(doc, item.PipeToMove.Id, movingDist);

                    // Stored so the next, outer pipe follows this pipe's movement.
                    prevShift = insulOffset;
                }

                // The left side starts again with no inherited shift.
                prevShift = 0.0;
                foreach (MovePipeInfo item in LeftMpiLst)
                {
                    double insulOffset = 0;
                    XYZ leftDir = (dirPipeMidPt - item.InterZ0Pt).Normalize();

                    if (item.UserInsultionThick != item.InsultionThick)
                    {
                        if (item.UserInsultionThick > item.InsultionThick)
                            insulOffset = item.Distance - dlg.offsetValue + prevShift - (item.UserInsultionThick - item.InsultionThick);
                        else
                            insulOffset = item.Distance - dlg.offsetValue + prevShift + (item.InsultionThick - item.UserInsultionThick);

                    }
                    else
                        insulOffset = item.Distance - dlg.offsetValue + prevShift;



                    XYZ movingPt = Util.Polar(item.InterZ0Pt, leftDir, Unit.MMToFeet(insulOffset));
                    XYZ movingDist = movingPt - item.InterZ0Pt;
                    ElementTransformUtils.MoveElement(doc, item.PipeToMove.Id, movingDist);

                    prevShift = insulOffset;
                }    
            }
        }
        /// <summary>
        /// Same two-pass scheme as MoveHorizontalProcess, but gaps come from height differences
        /// alone and pipes move only along Z.
        /// </summary>
        public void MoveVerticalProcess(SetOffset dlg, List<MovePipeInfo> UpInfoLst, List<MovePipeInfo> DownInfoLst, MovePipeInfo dirMpi, XYZ dirPipeMidPt)
        {

            // The first up or down pipe is measured against the reference midpoint's height.
            XYZ previousPt = dirPipeMidPt;
            MovePipeInfo previousMpi = dirMpi;
            foreach (MovePipeInfo item in UpInfoLst)
            {
                //지름: 입력값이 없이 피복 두께를 증감 한 경우
                double dist = Unit.FeetToMM(Math.Abs(item.InterPt.Z - previousPt.Z)); //1. 기준 점 간의 거리 2. mepModelCurves(3D 선)간의 거리
                double distBtwPipes = 0;

                // As in the horizontal case, the previous pipe counts with its user thickness and
                // the current one with its pick-time thickness.
                if (previousMpi.InsultionThick != previousMpi.UserInsultionThick)
                {
                    distBtwPipes = dist - (item.OuterDia / 2.0 + previousMpi.OuterDia / 2.0 + item.InsultionThick + previousMpi.UserInsultionThick);

                }
                else
                    distBtwPipes = dist - (item.OuterDia / 2.0 + previousMpi.OuterDia / 2.0 + item.InsultionThick + previousMpi.InsultionThick);

                // Example: 200 mm vertical difference, ODs 60 and 40, insulation 25 and 20 give
                // 200 − 95 = 105 mm clear.
                item.Distance = distBtwPipes;
                previousMpi = item;
                previousPt = item.InterPt;
            }

            // The down chain restarts from the reference height.
            previousPt = dirPipeMidPt;
            previousMpi = dirMpi;
            foreach (MovePipeInfo item in DownInfoLst)
            {
                //지름: 입력값이 없이 피복 두께를 증감 한 경우
                double dist = Unit.FeetToMM(Math.Abs(item.InterPt.Z - previousPt.Z)); //1. 기준 점 간의 거리 2. mepModelCurves(3D 선)간의 거리
                double distBtwPipes = 0;

                if (previousMpi.InsultionThick != previousMpi.UserInsultionThick)
                {
                    distBtwPipes = dist - (item.OuterDia / 2.0 + previousMpi.OuterDia / 2.0 + item.InsultionThick + previousMpi.UserInsultionThick);

                }
                else
                    distBtwPipes = dist - (item.OuterDia / 2.0 + previousMpi.OuterDia / 2.0 + item.InsultionThick + previousMpi.InsultionThick);

                item.Distance = distBtwPipes;
                previousMpi = item;
                previousPt = item.InterPt;
            }
            


            // The move pass only runs in vertical mode.
            if (dlg.m_RadIdx == 1)
            {

                // prevShift makes each pipe follow the vertical movement of its inner neighbour
                // before its own correction.
                double prevShift = 0.0;
                foreach (MovePipeInfo item in UpMpiLst)
                {
                    double insulOffset = 0;
                    // X and Y are zeroed, so the vector is straight up or down toward the
                    // reference height and plan position is kept.
                    XYZ towardRefDir = (new XYZ(0, 0, dirPipeMidPt.Z) - new XYZ(0, 0, item.InterPt.Z)).Normalize();
                    if (item.UserInsultionThick != item.InsultionThick)
                    {
                        if (item.UserInsultionThick > item.InsultionThick)
                            insulOffset = item.Distance - dlg.offsetValue + prevShift - (item.UserInsultionThick - item.InsultionThick);
                        else
                            insulOffset = item.Distance - dlg.offsetValue + prevShift + (item.InsultionThick - item.UserInsultionThick);

                    }
                    else
                        insulOffset = item.Distance - dlg.offsetValue + prevShift;




                    // Example: Distance 105, spacing 50, prevShift 0 and no insulation change move
                    // the pipe 55 mm vertically toward the reference.
                    XYZ movingPt = Util.Polar(item.InterPt, towardRefDir, Unit.MMToFeet(insulOffset));
                    XYZ movingDist = movingPt - item.InterPt;
                    ElementTransformUtils.MoveElement(doc, item.PipeToMove.Id, movingDist);

                    // Passed to the next pipe farther from the reference.
                    prevShift = insulOffset;
                }

                // The down list starts again with no inherited shift.
                prevShift = 0.0;
                foreach (MovePipeInfo item in DownMpiLst)
                {
                    double insulOffset = 0;
                    XYZ towardRefDir = (new XYZ(0, 0, dirPipeMidPt.Z) - new XYZ(0, 0, item.InterPt.Z)).Normalize();

                    if (item.UserInsultionThick != item.InsultionThick)
                    {
                        if (item.UserInsultionThick > item.InsultionThick)
                            insulOffset = item.Distance - dlg.offsetValue + prevShift - (item.UserInsultionThick - item.InsultionThick);
                        else
                            insulOffset = item.Distance - dlg.offsetValue + prevShift + (item.InsultionThick - item.UserInsultionThick);

                    }
                    else
                        insulOffset = item.Distance - dlg.offsetValue + prevShift;



                    XYZ movingPt = Util.Polar(item.InterPt, towardRefDir, Unit.MMToFeet(insulOffset));
                    XYZ movingDist = movingPt - item.InterPt;
                    ElementTransformUtils.MoveElement(doc, item.PipeToMove.Id, movingDist);

                    prevShift = insulOffset;
                }
            }
        }



        public void DividePipesBasedOndirPipe(List<MovePipeInfo> infoTrue, List<MovePipeInfo> infoFalse)
        {
        }

        /// <summary>
        /// Clear gap in mm between the static reference pipe and pipe2: centre distance along a
        /// line perpendicular to the reference through its midpoint, minus both half outer
        /// diameters and both insulation thicknesses.
        /// </summary>
        public double GetPipesDistanceMM(Pipe pipe1, Pipe pipe2)
        {
            Parameter pipeD = dirPipe.get_Parameter(BuiltInParameter.RBS_PIPE_OUTER_DIAMETER);
            double pipeDV = Unit.FeetToMM(pipeD.AsDouble());

            Parameter pipeInsul = dirPipe.get_Parameter(BuiltInParameter.RBS_REFERENCE_INSULATION_THICKNESS);
            double pipeInsulV = Unit.FeetToMM(pipeInsul.AsDouble());



            LocationCurve curve = dirPipe.Location as LocationCurve;
            Line dirLine = curve.Curve as Line;

            XYZ startP = dirLine.GetEndPoint(0);
            XYZ endP = dirLine.GetEndPoint(1);
            XYZ midPt = Util.Midpoint(startP, endP);



            // Util.RotateVector with Util.DTR(90) and Util.DTR(270) gives two opposite directions
            // perpendicular to the reference pipe's direction.
            XYZ dir = Util.RotateVector(dirLine.Direction, Util.DTR(90));
            XYZ dir2 = Util.RotateVector(dirLine.Direction, Util.DTR(270));



            // The two end points lie 100 units to either side of the midpoint and bound the
            // measuring line.
            XYZ midPt1 = Util.Polar(midPt, dir, 100);
            XYZ midPt2 = Util.Polar(midPt, dir2, 100);

            // On a bounded line, Project returns the closest point on the segment, so a connector
            // beyond either end is measured to that end.
            Line line = Line.CreateBound(midPt1, midPt2);





            List<Connector> OtherConnectors = Util.GetElementConnectors(pipe2);

            // Only the first connector of pipe2 is projected. The result is measured from the
            // reference midpoint.
            IntersectionResult intPt1 = line.Project(OtherConnectors.First().Origin);
            XYZ intPt1XYZ = intPt1.XYZPoint;


            Parameter otherOuterDiaParam = pipe2.get_Parameter(BuiltInParameter.RBS_PIPE_OUTER_DIAMETER);
            double otherOuterDia = Unit.FeetToMM(otherOuterDiaParam.AsDouble());

            Parameter otherInsulParam = pipe2.get_Parameter(BuiltInParameter.RBS_REFERENCE_INSULATION_THICKNESS);
            double otherInsul = Unit.FeetToMM(otherInsulParam.AsDouble());


            double dist1 = Unit.FeetToMM(intPt1XYZ.DistanceTo(midPt));




            // Example: 250 mm to the projected point, ODs 60 and 40, insulation 25 each give 250 −
            // (30 + 20 + 25 + 25) = 150 mm.
            double distanceBtwDirPipe = dist1 - (pipeDV / 2.0 + otherOuterDia / 2.0 + pipeInsulV + otherInsul);





            return distanceBtwDirPipe;
        }
        /// <summary>
        /// Colours an element in the active view: the same RGB goes to projection lines and to
        /// surface and cut foreground patterns, with a solid fill and a solid line pattern.
        /// </summary>
        public void SetColor(Document doc, Element e, System.Drawing.Color SelectedColor)
        {
            FilteredElementCollector col = new FilteredElementCollector(doc).OfClass(typeof(FillPatternElement));
            ElementId fillPatternId = null;
            foreach (FillPatternElement ele in col)
            {
                // The first fill pattern that is a solid fill is used; the search stops there.
                if (ele.GetFillPattern().IsSolidFill)
                {
                    fillPatternId = ele.Id;
                    break;
                }
            }

            if (fillPatternId == null)
                System.Windows.Forms.MessageBox.Show("솔리드 채움으로 바꾸십시오.", "오류");

            System.Drawing.Color OrigColor = SelectedColor;
            // Converts the System.Drawing colour to a Revit colour from its red, green and blue
            // parts; alpha is dropped.
            Autodesk.Revit.DB.Color col1 = new Autodesk.Revit.DB.Color(OrigColor.R, OrigColor.G, OrigColor.B);
            OverrideGraphicSettings overGs = new OverrideGraphicSettings();
            overGs.SetProjectionLineColor(col1);
            overGs.SetSurfaceForegroundPatternColor(col1);
            overGs.SetCutForegroundPatternColor(col1);
            if (e.Id != null)
            {
                overGs.SetSurfaceForegroundPatternId(fillPatternId);
                overGs.SetCutForegroundPatternId(fillPatternId);
                overGs.SetProjectionLinePatternId(LinePatternElement.GetSolidPatternId());
            }
            // Overrides apply only in the active view, and because this changes the document the
            // caller needs an open transaction.
            doc.ActiveView.SetElementOverrides(e.Id, overGs);
        }




    }



}
