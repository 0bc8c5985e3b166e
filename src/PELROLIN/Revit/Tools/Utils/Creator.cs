using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.Eventing.Reader;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.AccessControl;
using System.Security.Permissions;
using System.Windows;
using System.Windows.Forms;
using static System.Runtime.CompilerServices.RuntimeHelpers;
using static System.Windows.Forms.VisualStyles.VisualStyleElement.Window;

namespace PELROLIN.Revit.Tools.Utils
{
    /// <summary>
    /// 전역에서 사용할 Util을 정리하여 관리함
    /// </summary>
    internal class Creator
    {
        /// <summary>
        /// 현재 작업중인 Document에 SketchPlane을 , 파라미터로 넘어온 UIApplication과 Line을 이용해서 생성해준다
        /// </summary>
        /// <param name="pUiapp">UIApplication</param>
        /// <param name="line">생성된 line</param>
        /// <returns>생성된 SketchPlane</returns>
        static SketchPlane NewSketchPlanePassLine(UIApplication pUiapp, Line line)
        {
            Document document = pUiapp.ActiveUIDocument.Document;

            XYZ p = line.GetEndPoint(0);

            XYZ q = line.GetEndPoint(1);

            XYZ normal;

            // The plane normal is chosen so the line lies in the plane. A line with equal X lies
            // in a plane normal to X. A line with equal Y lies in a plane normal to Y. A line with
            // equal Z lies in a plane normal to Z. Any other line gets a normal perpendicular to
            // both its direction and Z.
            if (p.X == q.X)
            {
                normal = XYZ.BasisX;
            }
            else if (p.Y == q.Y)
            {
                normal = XYZ.BasisY;
            }
            else if (p.Z == q.Z)
            {
                normal = XYZ.BasisZ;
            }
            else
            {
                normal = (q - p).CrossProduct(XYZ.BasisZ).Normalize();
            }

            Plane plane = Plane.CreateByNormalAndOrigin(normal, p);

            SketchPlane sketch_plane = SketchPlane.Create(document, plane);

            return sketch_plane;
        }

        /// <summary>
        /// 3차원으로 라인을 생성해준다.
        /// </summary>
        /// <param name="pUiapp">uiaplication</param>
        /// <param name="p">3차원 시작 포인트</param>
        /// <param name="q">3차원 끝 포인트</param>
        /// <param name="builtInCategory">선 적용 카테고리</param>
        /// <param name="pblnIsFamily">family에서 라인을 생성해주눈 여부</param>
        /// <returns>생성된 라인</returns>
        public static ModelCurve Create3DModelLine(UIApplication pUiapp, XYZ p, XYZ q, int builtInCategory, bool pblnIsFamily = false)
        {
            Document document = pUiapp.ActiveUIDocument.Document;

            ModelCurve model_curve = null;

            try
            {
                // Points that are almost equal would give a zero-length line, so they are rejected
                // first.
                if (p.IsAlmostEqualTo(q))
                {
                    throw new System.ArgumentException("Expected two different points.");
                }

                Line line = Line.CreateBound(p, q);
                if (null == line)
                {
                    throw new Exception("Geometry line creation failed.");
                }

                // A family document must create curves through FamilyCreate, while a project
                // document uses Create.
                if (pblnIsFamily)
                {
                    model_curve = document.FamilyCreate.NewModelCurve(line, NewSketchPlanePassLine(pUiapp, line));
                }
                else
                {
                    model_curve = document.Create.NewModelCurve(line, NewSketchPlanePassLine(pUiapp, line));
                }

                ICollection<ElementId> graphicStyleIds = model_curve.GetLineStyleIds();

                // The first allowed line style whose category id matches is applied; if none
                // matches, the default style stays.
                foreach (ElementId graphicsStyleId in graphicStyleIds)
                {
                    Element element = document.GetElement(graphicsStyleId);

                    GraphicsStyle gStyle = element as GraphicsStyle;

                    if (gStyle != null)
                    {
                        if (gStyle.GraphicsStyleCategory.Id.IntegerValue == builtInCategory)
                        {
                            GraphicsStyle line_style = model_curve.LineStyle as GraphicsStyle;

                            model_curve.LineStyle = element;

                            break;
                        }
                    }
                }
            }
            catch (ExternalApplicationException ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Source + Environment.NewLine + ex.StackTrace + Environment.NewLine + ex.Message);
            }

            return model_curve;
        }

        /// <summary>
        /// Wraps the line creation in its own transaction, so callers must not already have one
        /// open.
        /// </summary>
        public static ModelCurve Create3DModelLineTransaction(UIApplication pUiapp, XYZ p, XYZ q, int builtInCategory, bool pblnIsFamily = false)
        {
            Document document = pUiapp.ActiveUIDocument.Document;

            ModelCurve model_curve = null;

            using (Transaction transaction = new Transaction(document, "Create3DModelLine"))
            {
                transaction.Start();

                model_curve = Create3DModelLine(pUiapp, p, q, builtInCategory, pblnIsFamily);

                transaction.Commit();
            }

            return model_curve;
        }
    }
}
