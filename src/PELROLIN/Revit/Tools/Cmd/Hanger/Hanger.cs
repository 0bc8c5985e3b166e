/*
 * Reads and writes hanger height parameters on Revit family instances and runs an interactive
 * point-picking loop on MEP curves. Attach_XX joins the helpers: it takes the instance origin and
 * raises it to an absolute center height using the level's ProjectElevation. It then asks
 * View3DHanger for an anchor height, by a method chosen from HangerSettings, and stores that
 * height back relative to the level.
 */
using System;
using System.Linq;
using System.Windows;

using Autodesk.Revit;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

using Newtonsoft.Json;

using PELROLIN.Revit.Util;
using PELROLIN.Revit.Util.Helper;
using PELROLIN.Revit.Util.Interface.Commands;
using PELROLIN.Revit.Util.Logging;

namespace PELROLIN.Revit.Tools.Cmd.Hanger
{
    class Hanger
    {
        /// <summary>
        /// Returns 0 when the parameter is absent, so a missing parameter cannot be told apart from
        /// a zero elevation.
        /// </summary>
        public static double GetCenterElevation(Element elm)
        {
            var p = elm.LookupParameter("CenterElevation");

            if (p != null)
                return p.AsDouble();

            return 0;
        }

        /// <summary>
        /// Returns false only when the parameter is missing. Returns true without writing when the
        /// new value is within 1e-09 of the stored one; otherwise returns the result of
        /// Parameter.Set.
        /// </summary>
        public static bool SetAnchorElevation(Element elm, double anchorElevation)
        {
            var p = elm.LookupParameter("AnchorElevation");

            if (p != null)
            {
                double oriElevation = p.AsDouble();

                if (!WELBENO.Utils.Util.IsEqual(oriElevation, anchorElevation, 1e-09))
                {
                    return p.Set(anchorElevation);
                }

                return true;
            }

            return false;
        }

        internal static Result PlaceManual(int index, ExternalCommandData commandData, ref string errMsg)
        {
            try
            {
                Document doc = commandData.Application.ActiveUIDocument.Document;

                // An index past the end of the family list ends the command as Succeeded without
                // any picking.
                if (index >= App.hanger_families.Count)
                {
                    return Result.Succeeded;
                }

                string familyPath = App.hanger_families[index];

                Autodesk.Revit.UI.Selection.Selection sel = commandData.Application.ActiveUIDocument.Selection;

                while (true)
                {
                    Reference r = null;

                    try
                    {
                        r = sel.PickObject(Autodesk.Revit.UI.Selection.ObjectType.PointOnElement, new MEPCurveSelectionFilter(), "MEP 곡선의 \u200B\u200B한 점을 선택하십시오!");

                        if (r == null)
                        {
                            break;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Cancelling PickObject throws, so this is also the usual way out of the
                        // loop; errMsg gets the message, but the method still returns Succeeded.
                        errMsg = ex.Message;
                        break;
                    }
                }

                return Result.Succeeded;

            }
            catch (Exception ex)
            {
                errMsg = ex.Message;

                return Result.Failed;
            }

        }


        internal static void Attach_XX(Document doc, FamilyInstance fi)
        {
            EnumAnchorInstallBase anchorInstallBase = HangerSettings.GetSettings().AnchorInstallBase;

            Level lv = doc.GetElement(fi.LevelId) as Level;

            // Without a level there is no reference height, so the instance is left unchanged.
            if (lv == null)
            {
                return;
            }

            XYZ oriXYZ = fi.GetTransform().Origin;

            View3DHanger v3dh = new View3DHanger(doc);

            HangerFamily hf = new HangerFamily(null);
            hf.SetFamilySymbol(fi.Symbol);

            double centerElevation = GetCenterElevation(fi);

            // For example, a CenterElevation of 10 on a level with ProjectElevation 30 gives Z =
            // 40; the origin's own Z is discarded.
            XYZ center = new XYZ(oriXYZ.X, oriXYZ.Y, centerElevation + lv.ProjectElevation);

            double anchorElevation = 0;

            // The structural setting uses GetIntersectionElevation; any other setting uses
            // GetAnchorElevation. If the lookup fails, AnchorElevation keeps its old value.
            if (anchorInstallBase == EnumAnchorInstallBase.Structrual)
            {
                // 구조 기준 설치
                if (v3dh.GetIntersectionElevation(center, hf.IsSupport(), out anchorElevation))
                {
                    // Subtracting ProjectElevation turns the absolute result back into a
                    // level-relative value, so 55 on a level at 30 stores 25.
                    SetAnchorElevation(fi, anchorElevation - lv.ProjectElevation);
                }

            }
            else
            {
                // (바닥, 지붕) + (벽) 기준 설치
                if (v3dh.GetAnchorElevation(center, hf.IsSupport(), out anchorElevation))
                {
                    SetAnchorElevation(fi, anchorElevation - lv.ProjectElevation);
                }
            }
        }

    }
}
