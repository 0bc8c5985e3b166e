/*
 * Keeps the zoom of one view when another view becomes active in Revit. Startup adds a ribbon
 * button whose label, "On" or "Off", is the mode, and it hooks the view-activating and
 * view-activated events. While the mode is "On", the activating handler records the zoom corners
 * of the view being left. The activated handler then zooms the newly active view to that rectangle
 * inside a transaction, or falls back to PELROLIN.Copy_Zoom_State's stored state.
 */
#region Namespaces

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;

#endregion

namespace Copy_Zoom
{
    internal class App : IExternalApplication
    {
        /// <summary>
        /// Set in OnStartup and read through Instance, so code outside this class can reach the
        /// instance Revit started.
        /// </summary>
        internal static App _app = null;
        private RibbonItem _button;

        /// <summary>
        /// Null until Toggle first runs, so the "On" checks in both handlers fail until the button
        /// has been pressed once; after that it mirrors the button label.
        /// </summary>
        public string _buttonText { get; set; }

        // Static instance
        public static App Instance => _app;

        public Result OnStartup(UIControlledApplication a)
        {
            //1.subscribe tab active event
            a.ViewActivated += OnViewActivated;
            a.ViewActivating += OnViewActivating;
            _app = this;
            // The label "Off" is the initial mode; Toggle reads and flips this label, so the text
            // itself carries the state.
            PushButtonData data = new PushButtonData("Copy_Zoom", "Off", typeof(App).Assembly.Location, "Copy_Zoom.ToggleCommand");
            data.AvailabilityClassName = "ToggleButton.Availability";
            _button = a.CreateRibbonPanel("Copy_Zoom").AddItem(data);
            return Result.Succeeded;
        }

        public void OnViewActivating(object sender, ViewActivatingEventArgs args)
        {

            // Both handlers do nothing until PELROLIN.Copy_Zoom_State.uidoc has been set.
            if (PELROLIN.Copy_Zoom_State.uidoc == null)
                return;

            if (_buttonText == "On")
            {
                // While activating, args.CurrentActiveView is still the outgoing view, so its
                // corners are what OnViewActivated will later apply to the incoming one.
                NewActiveViewList = PELROLIN.Copy_Zoom_State.uidoc.GetOpenUIViews();
                NewcurrentView = args.CurrentActiveView;
                newZoomCornerList = NewCopyViewState(NewcurrentView, NewActiveViewList);

            }



        }

        /// <summary>
        /// Stays empty when the outgoing view is not found among the open views, which makes
        /// OnViewActivated return early.
        /// </summary>
        public IList<XYZ> newZoomCornerList = new List<XYZ>();
        /// <summary>
        /// The open views captured while leaving; the view activated is looked up among the views
        /// open at activation, as it may have just been opened.
        /// </summary>
        private static IList<UIView> NewActiveViewList = new List<UIView>();
        private static View NewcurrentView = null;




        //2.active event handler
        public void OnViewActivated(object sender, ViewActivatedEventArgs args)
        {
            if (PELROLIN.Copy_Zoom_State.uidoc == null)
                return;


            if (_buttonText == "On")
            {
                // Either list being empty means there is nothing to paste; this also guards the
                // [0] indexing below.
                if (newZoomCornerList.Count == 0 || PELROLIN.Copy_Zoom_State.zoomCornerList.Count == 0)
                    return;

                // If the captured first corner differs from PELROLIN.Copy_Zoom_State's, the fresh
                // capture is applied; otherwise that class's stored state is pasted.
                if (newZoomCornerList[0] != PELROLIN.Copy_Zoom_State.zoomCornerList[0])
                {
                    //active event handler
                    NewPasteViewState(args.CurrentActiveView, PELROLIN.Copy_Zoom_State.uidoc.GetOpenUIViews(), newZoomCornerList);

                }
                else if (newZoomCornerList[0] == PELROLIN.Copy_Zoom_State.zoomCornerList[0])

                    PELROLIN.Copy_Zoom_State.PasteViewState(PELROLIN.Copy_Zoom_State.currentView, PELROLIN.Copy_Zoom_State.activeViewList, PELROLIN.Copy_Zoom_State.zoomCornerList);

            }
        }

        /// <summary>
        /// Save View State
        /// </summary>
        public static IList<XYZ> NewCopyViewState(View currentView, IList<UIView> activeViewList)
        {
            UIView uiView = null;
            IList<XYZ> zoomCornerList = new List<XYZ>(); ;
            // A linear search by element id that stops at the first match.
            foreach (UIView uv in activeViewList)
            {
                if (uv.ViewId == currentView.Id)
                {
                    uiView = uv;
                    break;
                }
            }
            // If no open UIView matches, the empty list created above is returned.
            if (uiView != null)
            {
                // GetZoomCorners gives two opposite corners of the visible rectangle, which
                // NewPasteViewState reads as indexes 0 and 1.
                zoomCornerList = uiView.GetZoomCorners();
            }
            return zoomCornerList;
        }

        /// <summary>
        /// Paste View State
        /// </summary>
        public static void NewPasteViewState(View currentView, IList<UIView> activeViewList, IList<XYZ> zoomCornerList1)
        {
            UIView uiView = null;
            // A null view skips the search and leaves uiView null, so nothing is zoomed.
            if (currentView != null)
            {
                // There is no break here, so the last matching view wins.
                foreach (UIView uv in activeViewList)
                {
                    if (uv.ViewId == currentView.Id)
                    {
                        uiView = uv;
                    }
                }
            }
            if (uiView != null)
            {
                // The transaction is opened on PELROLIN.Copy_Zoom_State.doc, so that field must be
                // set before any paste.
                using (Transaction trans = new Transaction(PELROLIN.Copy_Zoom_State.doc))
                {
                    trans.Start("start");
                    // Requires at least two corners; with a list from NewCopyViewState, this
                    // applies the outgoing view's rectangle to the view now active.
                    uiView.ZoomAndCenterRectangle(zoomCornerList1[0], zoomCornerList1[1]);
                    trans.Commit();
                }
            }
        }

        public Result OnShutdown(UIControlledApplication a)
        {
            return Result.Succeeded;
        }

        public void Toggle()
        {
            // Relies on _button from OnStartup; any label other than "Off" becomes "Off".
            var txt = _button.ItemText;
            _button.ItemText = txt.Equals("Off") ? "On" : "Off";
            _buttonText = _button.ItemText;
        }

        private BitmapSource convertFromBitmap(System.Drawing.Bitmap bitmap)
        {
            return System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                bitmap.GetHbitmap(),
                IntPtr.Zero,
                System.Windows.Int32Rect.Empty,
                BitmapSizeOptions.FromEmptyOptions());
        }
    }
}
