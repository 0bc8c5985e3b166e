using System;
using Autodesk.Revit.UI;

namespace PELROLIN.Revit.Tools
{
    /// <summary>
    /// The ribbon application: builds the "PELROLIN" tab with one button per command.
    /// </summary>
    public class App : IExternalApplication
    {
        public static App thisApp = null;

        public const string TabName = "PELROLIN";

        // Button name (shown text) and the command class behind it.
        private static readonly string[,] Buttons =
        {
            { "인증", "PELROLIN.Revit.Tools.Cmd.PELROLINConfigCommand" },
            { "설정", "PELROLIN.settings" },
            { "계산", "PELROLIN.CalpadLoad" },
            { "신축", "PELROLIN.Stretch" },
            { "가대", "PELROLIN.DrawPipeRack" },
            { "묶음", "PELROLIN.AssemTest" },
            { "버팀대", "PELROLIN.bracingTest" },
            { "공급헤더", "PELROLIN.HeaderSupply" },
            { "스팀헤더", "PELROLIN.HeaderSteam" },
            { "환수헤더", "PELROLIN.HeaderReturn" },
            { "코일", "PELROLIN.CoilMain" },
            { "배수 연결", "PELROLIN.DrainConnect" },
            { "덕트 옵셋", "PELROLIN.DuctOffsetConnect" },
            { "배관 간격", "PELROLIN.PipeMatchInterval" },
            { "간섭 회피", "PELROLIN.AvoidObstructionCommand" },
            { "보온재", "PELROLIN.Revit.Tools.Cmd.Insulation.InsulationSettingsCommand" },
            { "파라미터 복사", "PELROLIN.Revit.Tools.Cmd.Parameter.CopyParameterCommand" },
            { "파라미터 붙여넣기", "PELROLIN.Revit.Tools.Cmd.Parameter.PasteParameterCommand" },
            { "속성 일치", "PELROLIN.MatchProp" },
            { "필터", "PELROLIN.VisibleFilter" },
            { "색상 지정", "PELROLIN.ColorSort" },
            { "카테고리별 물량산출", "PELROLIN.SheetLinkCommand" },
            { "슬리브", "PELROLIN.Revit.Tools.Cmd.Sleeve.SleeveCommand" },
            { "슬리브 일람표", "PELROLIN.SleeveTableCommand" },
            { "BOM 일람표", "PELROLIN.BomTableCmd" },
        };

        public Result OnStartup(UIControlledApplication application)
        {
            thisApp = this;
            string assemblyPath = typeof(App).Assembly.Location;
            application.CreateRibbonTab(TabName);
            RibbonPanel panel = application.CreateRibbonPanel(TabName, TabName);
            // Only commands this build holds get a button.
            for (int i = 0; i < Buttons.GetLength(0); i++)
            {
                if (typeof(App).Assembly.GetType(Buttons[i, 1]) == null) continue;
                panel.AddItem(new PushButtonData(Buttons[i, 0], Buttons[i, 0], assemblyPath, Buttons[i, 1]));
            }
            return Result.Succeeded;
        }

        /// <summary>The UI application of the last avoid-obstruction run (element sizes read its active view).</summary>
        public static UIApplication uiApplication = null;
        /// <summary>The modeless avoid-obstruction form, while it is open.</summary>
        public AvoidObstruction.FormAvoidObstruction m_wfAvoidObstruction = null;

        /// <summary>Creates the avoid-obstruction form with its request handler and external event, unless one is open.</summary>
        public void OpenFormAvoidObstruction(UIApplication uiapp)
        {
            uiApplication = uiapp;
            if (m_wfAvoidObstruction != null && !m_wfAvoidObstruction.IsDisposed) return;
            WELBENORequestHandler handler = new WELBENORequestHandler();
            ExternalEvent exEvent = ExternalEvent.Create(handler);
            m_wfAvoidObstruction = new AvoidObstruction.FormAvoidObstruction(uiapp, exEvent, handler);
        }

        /// <summary>Shows the avoid-obstruction form modeless: the command ends, the form stays.</summary>
        public void ShowFormAvoidObstruction(UIApplication uiapp)
        {
            m_wfAvoidObstruction.Show();
            m_wfAvoidObstruction.Activate();
        }

        public Result OnShutdown(UIControlledApplication application)
        {
            return Result.Succeeded;
        }
    }
}
