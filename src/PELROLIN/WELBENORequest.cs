/*
 * Thread-safe hand-off slot for a single Resolver. Make stores one and replaces any that is still
 * pending, and Take atomically removes it, so each stored resolver goes to at most one caller of
 * Take.
 */
using System.Windows;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Linq.Expressions;
using System.Windows.Forms;
using Autodesk;

using Autodesk.Revit.Creation;
using Autodesk.Revit.DB.Mechanical;

using Autodesk.Revit.UI;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

using System.Web;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using Application = Autodesk.Revit.ApplicationServices.Application;
using MessageBox = System.Windows.MessageBox;
using System.Net.Http;
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json;
namespace PELROLIN
{
    public class WELBENORequest
    {
        public Resolver Take()
        {
            // Swaps in null and returns the old value, so a second Take, or one made before any
            // Make, gets null.
            return Interlocked.Exchange(ref m_resolver, null);

        }

        public void Make(Resolver resolver)
        {
            // An untaken resolver is overwritten and dropped without being returned.
            Interlocked.Exchange(ref m_resolver, resolver);
        }
        Resolver m_resolver = null;
    }
 
}
