/*
 * Holds what is needed to create one hanger on one MEP curve: the curve, its centre line, size,
 * horizontal rotation and family symbol, plus the location, level and elevations of the current
 * hanger point. getSize fills the per-curve values once. GetElevation is then called per point to
 * project it onto the line and ask the shared View3DHanger for level and elevations. IsValid
 * reports whether those pieces are all present. Duct and pipe sizes include twice the insulation
 * thickness when HangerSettings asks for it.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using WELBENO.Utils;
using PELROLIN;
using System;

namespace PELROLIN.Revit.Tools.Cmd.Hanger
{
    class HangerFamily
    {
        /// <summary>
        /// Given to the view helper whenever a view is attached.
        /// </summary>
        Level AnchorLevel;
        private View3DHanger View3DHanger;
        private XYZ Location;	//!< Local hanger position
        /// <summary>
        /// Size of the hung curve in feet, set by getSize: round duct, pipe and conduit fill
        /// Diameter, while rectangular and oval ducts and cable trays fill Width and Height; the
        /// rest stay 0.
        /// </summary>
        private double Diameter = 0;
        private double Width = 0;
        private double Height = 0;
        private double LocationElevation; //!< Hanger location elevation. 
        private double AnchorElevation;    //!< [feet] Measured elevation between location and anchor.
        /// <summary>
        /// Set by GetElevation to the parameter of the projected point on the centre line.
        /// </summary>
        private double IntersectionParameter; //!< A generic curve value
        /// <summary>
        /// Horizontal rotation in radians, computed by getSize from the line direction.
        /// </summary>
        private double AngleOnPlane;


        private Element _MEPCurve = null; //!< Duct or Pipe for Hanger.
        private Line _Line = null;  //!< Central line of Duct or Pipe
        private Level _Level = null;  //!< Duct or Pipe Level
        /// <summary>
        /// Stays Pipe until getSize or SetKMBIMMEPCurveType replaces it.
        /// </summary>
        private MEPCurveType _KMBIMMEPCurveType = MEPCurveType.Pipe;
        private bool _IsSupport = false; // Ckeck isSupport of family symbol
        private FamilySymbol _FamilySymbol = null; //!< FamilySymbol of hanger

        public View3DHanger GetView3DHanger() { return View3DHanger; }
        /// <summary>
        /// Attaching a view also pushes AnchorLevel to it when one is set, so each HangerFamily
        /// attached to the shared view sets that view's anchor level again.
        /// </summary>
        public void SetView3dHanger(View3DHanger view3DHanger)
        {
            this.View3DHanger = view3DHanger;
            if (this.View3DHanger != null) { if (AnchorLevel != null) this.View3DHanger.SetAncholLevel(AnchorLevel); }

        }

        public XYZ GetLocation() { return Location; }
        public void SetLocation(XYZ pt)
        {
            Location = pt;
        }

        public double getDiameter() { return Diameter; }
        public void setDiameter(double d) { Diameter = d; }
        public double getWidth() { return Width; }
        public void setWidth(double w) { Width = w; }
        public double getHeight() { return Height; }
        public void setHeight(double h) { Height = h; }

        public double getLocationElevation() { return LocationElevation; }
        public void setLocationElevation(double locationElevation) { LocationElevation = locationElevation; }
        public double getAnchorElevation() { return AnchorElevation; }
        public void setAnchorElevation(double anchorElevation) { AnchorElevation = anchorElevation; }
        public double getIntersectionParameter() { return IntersectionParameter; }
        public void setIntersectionParameter(double parm) { IntersectionParameter = parm; }
        public double getAngleOnPlane() { return AngleOnPlane; }
        public void setAngleOnPlane(double angleOnPlane) { AngleOnPlane = angleOnPlane; }
        public Element GetElement() { return _MEPCurve; }
        public void SetElement(Element  element)
        {
            _MEPCurve = element;
        }

        public Line GetLine() { return _Line; }
        public void SetLine(Line line) { _Line = line; }
        public Level GetLevel() { return _Level; }
        public void SetLevel(Level  level)
        {
            _Level = level;
        }

        public MEPCurveType GetKMBIMMEPCurveType() { return _KMBIMMEPCurveType; }
        public void SetKMBIMMEPCurveType(MEPCurveType curveType)
        {
            _KMBIMMEPCurveType = curveType;
        }

        /// \brief Gets Hanger Support. ( support only check elements on the path to support the anchor install )
        public bool IsSupport() { return _IsSupport; }
        public void SetSupport(bool val) { _IsSupport = val; }

        /// \brief Gets the Family Symbol that is used for the creation of new hanger.
        public FamilySymbol GetFamilySymbol() { return _FamilySymbol; }
        /// <summary>
        /// Replaces the symbol and resets the support flag to false. The flag becomes true only
        /// when the symbol has an "isSupport" parameter with a non-zero integer value, so a null
        /// symbol leaves it false.
        /// </summary>
        public void SetFamilySymbol(FamilySymbol fs)
        {
            _FamilySymbol = fs; SetSupport(false);

            if (_FamilySymbol != null)
            {
                Parameter isSupportParm = Util.GetParameter(fs, "isSupport");
                if (isSupportParm != null)
                {
                    SetSupport(isSupportParm.AsInteger() != 0);
                }
            }
        }

        /// <summary>
        /// Starts with no location, zero sizes and parameter, Pipe type, and AnchorElevation NaN,
        /// which stays until GetElevation stores a value. The null view passed here receives no
        /// anchor level.
        /// </summary>
        public HangerFamily(Level anchorLevel)
        {
            this.AnchorLevel = anchorLevel;
            SetView3dHanger(null);
            SetLocation(null);
            setDiameter(0.0);
            setWidth(0.0);
            setHeight(0.0);
            setLocationElevation(0);
            setAnchorElevation(double.NaN);
            setIntersectionParameter(0.0);
            setAngleOnPlane(0.0);

            SetFamilySymbol(null);
            SetElement(null);
            SetLine(null);
            SetLevel(null);
            SetKMBIMMEPCurveType(MEPCurveType.Pipe);
        }

        /// <summary>
        /// True only when location, symbol, element, line and level have all been set, which takes
        /// a symbol, a successful getSize and a successful GetElevation.
        /// </summary>
        public bool IsValid()
        {
            if (GetLocation() == null || GetFamilySymbol() == null ||
                    GetElement() == null || GetLine() == null || GetLevel() == null)
                return false;
            return true;
        }

        /// <summary>
        /// The element and then its line are stored before the later checks, so they stay set even
        /// when false is returned. Returns false for non-MEP curves, missing lines, vertical lines,
        /// lines more than 20° from the XY plane, or a conduit without a diameter parameter. Types
        /// not listed below keep zero size and still return true.
        /// </summary>
        public bool getSize(Element element, HangerSettings hangerSettings)
        {
            SetElement(element);
            if (GetElement() == null) return false;
            MEPCurve mEPCurve = element as MEPCurve;
            if (mEPCurve == null)
                return false;

            SetKMBIMMEPCurveType(HangerSchema.GetMEPCurveType(mEPCurve));
            SetLine(HangerSchema.GetLine(element));
            if (GetLine() == null) return false;

            // checks the curve is vertical or skew
            if (GetLine().Direction.CrossProduct(new XYZ(0.0, 0.0, 1.0)).IsZeroLength()) return false;

            // we only support lines whose vectors are deviated less than 20 degrees from XY plane
            XYZ hostXYPlane = new XYZ(1.0, 0.0, 0.0);
            // questXYPlane is the line direction flattened to XY, and AngleTo gives the slope
            // angle. A unit direction with Z = 0.5 slopes 30° and is rejected.
            XYZ questXYPlane = new XYZ(GetLine().Direction.X, GetLine().Direction.Y, 0);
            if (GetLine().Direction.AngleTo(questXYPlane) > Math.PI * 20 / 180) return false;

            var zAxis = new XYZ(0, 0, -1);
            XYZ normal = new XYZ(GetLine().Direction.X, GetLine().Direction.Y, 0);
            // AngleOnPlaneTo measures from the flattened direction to the X axis around -Z, and
            // adding π/2 turns it a quarter turn across the run. A run along +X gives 0 + π/2. The
            // Util.LT_ET test that follows may then shift the value by 2π.
            setAngleOnPlane(normal.AngleOnPlaneTo(hostXYPlane, zAxis) + Math.PI / 2);
            if (Util.LT_ET(getAngleOnPlane(), 2 * Math.PI))
            {
                setAngleOnPlane(getAngleOnPlane() - 2 * Math.PI);
            }

            switch (GetKMBIMMEPCurveType())
            {
                case MEPCurveType.RoundDuct:
                    setDiameter(GetDuctDiameter(mEPCurve, hangerSettings));
                    break;
                case MEPCurveType.RectDuct:
                case MEPCurveType.OvalDuct:
                    setWidth(GetDuctWidth(mEPCurve, hangerSettings));
                    setHeight(GetDuctHeight(mEPCurve, hangerSettings));
                    break;
                case MEPCurveType.Pipe:
                    setDiameter(GetPipeOuterDiameter(element, hangerSettings));
                    break;
                // Cable tray sizes are taken as modelled, with no insulation added.
                case MEPCurveType.CableTray:
                    {
                        setWidth(mEPCurve.Width);
                        setHeight(mEPCurve.Height);
                        break;
                    }
                case MEPCurveType.Conduit:
                    {
                        // Conduit diameter comes from the built-in parameter and ignores
                        // insulation settings; a missing parameter fails the sizing.
                        Parameter diaParm = element.get_Parameter(BuiltInParameter.RBS_CONDUIT_DIAMETER_PARAM);
                        if (diaParm == null)
                        {
                            return false;
                        }
                        setDiameter(diaParm.AsDouble());
                    }
                    break;
                default:

                    break;
            }

            return true;
        }

        /// <summary>
        /// Copies the curve's comments into the instance's Mark when both are string parameters and
        /// the comments are not empty; otherwise the instance is left unchanged.
        /// </summary>
        public void CopyCommentsToMark(FamilyInstance instance)
        {
            if (GetElement() == null || instance == null) return;
            Parameter hangerNo = GetElement().get_Parameter(BuiltInParameter.RBS_SYSTEM_COMMENTS_PARAM);
            if (hangerNo == null || hangerNo.StorageType != StorageType.String) return;

            var strv = hangerNo.AsString();
            if (!string.IsNullOrEmpty(strv))
            {
                Parameter mark = instance.get_Parameter(BuiltInParameter.ALL_MODEL_MARK);
                if (mark != null && mark.StorageType == StorageType.String)
                {
                    mark.Set(strv);
                }
            }
        }

        /// <summary>
        /// Returns 0 when the pipe has no outer-diameter parameter, and no insulation is added
        /// then. With insulation enabled, a 0.2 ft pipe with 0.05 ft insulation gives 0.3 ft.
        /// </summary>
        public static double GetPipeOuterDiameter(Element pipe, HangerSettings hangerSettings)
        {
            BuiltInParameter id = BuiltInParameter.RBS_PIPE_OUTER_DIAMETER;

            Parameter parameter = pipe.get_Parameter(id);
            if (parameter == null)
            {
                return 0.0;
            }
            double val = parameter.AsDouble();
            // if includes insulation
            if (hangerSettings.PipeInsulation)
            {
                parameter = pipe.get_Parameter(BuiltInParameter.RBS_REFERENCE_INSULATION_THICKNESS);
                if (parameter != null && parameter.HasValue && parameter.StorageType == StorageType.Double)
                {
                    val += parameter.AsDouble() * 2;
                }
            }
            return val;
        }

        /// <summary>
        /// Insulation is added only when DuctInsulation is on and the thickness parameter holds a
        /// double value; GetDuctWidth and GetDuctHeight follow the same rule.
        /// </summary>
        public static double GetDuctDiameter(MEPCurve duct, HangerSettings hangerSettings)
        {
            double val = duct.Diameter;
            // if includes insulation
            if (hangerSettings.DuctInsulation)
            {
                Parameter parameter = duct.get_Parameter(BuiltInParameter.RBS_REFERENCE_INSULATION_THICKNESS);
                if (parameter != null && parameter.HasValue && parameter.StorageType == StorageType.Double)
                {
                    val += parameter.AsDouble() * 2;
                }
            }
            return val;
        }

        /// <summary>
        /// For a 2 ft wide duct with 0.1 ft insulation and DuctInsulation on, this returns 2.2 ft.
        /// </summary>
        public static double GetDuctWidth(MEPCurve duct, HangerSettings hangerSettings)
        {
            double val = duct.Width;
            // if includes insulation
            if (hangerSettings.DuctInsulation)
            {
                Parameter parameter = duct.get_Parameter(BuiltInParameter.RBS_REFERENCE_INSULATION_THICKNESS);
                if (parameter != null && parameter.HasValue && parameter.StorageType == StorageType.Double)
                {
                    val += parameter.AsDouble() * 2;
                }
            }
            return val;
        }

        public static double GetDuctHeight(MEPCurve duct, HangerSettings hangerSettings)
        {
            double val = duct.Height;
            // if includes insulation
            if (hangerSettings.DuctInsulation)
            {
                Parameter parameter = duct.get_Parameter(BuiltInParameter.RBS_REFERENCE_INSULATION_THICKNESS);
                if (parameter != null && parameter.HasValue && parameter.StorageType == StorageType.Double)
                {
                    val += parameter.AsDouble() * 2;
                }
            }
            return val;
        }

        /// <summary>
        /// Needs a line from getSize and a view from SetView3dHanger. The projected point and its
        /// curve parameter are stored before the view is asked, so they stay updated even when a
        /// missing level makes this return false.
        /// </summary>
        public bool GetElevation(XYZ point, EnumAnchorInstallBase anchorInstallBase)
        {
            if (GetLine() == null)
            {
                return false;
            }
            IntersectionResult intersectionResult = GetLine().Project(point);
            if (intersectionResult == null)
            {
                return false;
            }
            SetLocation(intersectionResult.XYZPoint);
            setIntersectionParameter(intersectionResult.Parameter);
            double anchorElevation = 0.0;
            double locationElevation = 0.0;
            Level level;
            View3DHanger view3DHanger = GetView3DHanger();
            // The view is given the projected location, the symbol's support flag and the install
            // base, and returns the level, the location elevation and the anchor elevation.
            view3DHanger.GetAnchorElevation(GetLocation(), IsSupport(), anchorInstallBase, out level, out locationElevation, out anchorElevation);
            if (level == null)
            {
                return false;
            }
            setAnchorElevation(anchorElevation);
            setLocationElevation(locationElevation);
            SetLevel(level);
            return true;
        }
    }
}
