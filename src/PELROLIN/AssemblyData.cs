/*
 * Plain data holder for two strings and a flag that callers assign and read directly; it has no
 * logic of its own.
 */
using System;
using System.Windows;
using System.Runtime.CompilerServices;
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
    /// <summary>
    /// Values live in public fields, so there is no validation, and any code holding a reference
    /// can change them.
    /// </summary>
    public class AssemblyData
        {
        public String AssemFamSymFamName;
        public string AssemPipeDist;
        public bool IsSymbol;

        /// <summary>
        /// This empty constructor leaves both strings null and IsSymbol false until a caller
        /// assigns them.
        /// </summary>
        public AssemblyData()
        {
        }
    }
}
