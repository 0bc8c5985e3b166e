using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace PELROLIN
{
    /// <summary>
    /// The zoom state Copy_Zoom.App reads: the document it works on and the last view state
    /// copied from it.
    /// </summary>
    public static class Copy_Zoom_State
    {
        public static UIDocument uidoc = null;
        public static Document doc = null;
        public static View currentView = null;
        public static IList<UIView> activeViewList = new List<UIView>();
        public static IList<XYZ> zoomCornerList = new List<XYZ> { null };

        /// <summary>
        /// Zooms the open view showing currentView to the rectangle given by the two corners.
        /// </summary>
        public static void PasteViewState(View currentView, IList<UIView> activeViewList, IList<XYZ> zoomCornerList)
        {
            if (currentView == null || zoomCornerList.Count < 2) return;
            foreach (UIView uv in activeViewList)
            {
                if (uv.ViewId == currentView.Id)
                {
                    using (Transaction trans = new Transaction(doc))
                    {
                        trans.Start("start");
                        uv.ZoomAndCenterRectangle(zoomCornerList[0], zoomCornerList[1]);
                        trans.Commit();
                    }
                    return;
                }
            }
        }
    }
}
