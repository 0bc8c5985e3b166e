using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace PELROLIN
{
    /// <summary>
    /// Runs the avoid-obstruction request the form raised: takes the pending resolver, runs it in
    /// one transaction, then wakes the form up again.
    /// </summary>
    public class WELBENORequestHandler : IExternalEventHandler
    {
        public WELBENORequest Request { get; } = new WELBENORequest();

        public void Execute(UIApplication app)
        {
            try
            {
                Resolver resolver = Request.Take();
                if (resolver == null) return;
                using (Transaction trans = new Transaction(resolver.Document, "간섭 회피"))
                {
                    trans.Start();
                    resolver.Run();
                    trans.Commit();
                }
            }
            catch (Exception e)
            {
                TaskDialog.Show("간섭 회피", e.Message);
            }
            finally
            {
                Revit.Tools.App.thisApp?.m_wfAvoidObstruction?.WakeUp();
            }
        }

        public string GetName()
        {
            return "간섭 회피";
        }
    }
}
