namespace PELROLIN.Revit.Tools.Properties
{
    using System.Drawing;
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// Strongly typed access to Resources.resx (prompt strings and images).
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("PELROLIN.Revit.Tools.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        private static string GetString(string name)
        {
            return ResourceManager.GetString(name, Culture);
        }

        private static Bitmap GetBitmap(string name)
        {
            return (Bitmap)ResourceManager.GetObject(name, Culture);
        }

        internal static string ActiveViewIsNull => GetString("ActiveViewIsNull");
        internal static string SelectObstructionElement => GetString("SelectObstructionElement");
        internal static string BtnSelecObstructionElement => GetString("BtnSelecObstructionElement");
        internal static string FirstSelectInterferenceElement => GetString("FirstSelectInterferenceElement");
        internal static string BtnSelectAvoidanceElement => GetString("BtnSelectAvoidanceElement");
        internal static string SelectAvoidanceElement => GetString("SelectAvoidanceElement");
        internal static string HCoil_Select_1st => GetString("HCoil_Select_1st");
        internal static string HCoil_Select_2nd => GetString("HCoil_Select_2nd");
        internal static string HCoil_Select_3rd => GetString("HCoil_Select_3rd");
        internal static string HCoil_Select_4th => GetString("HCoil_Select_4th");

        internal static Bitmap avoiddnup => GetBitmap("avoiddnup");
        internal static Bitmap avoide_dn => GetBitmap("avoide_dn");
        internal static Bitmap avoids_up => GetBitmap("avoids_up");
        internal static Bitmap avoidupdn => GetBitmap("avoidupdn");
        internal static Bitmap SP01 => GetBitmap("SP01");
        internal static Bitmap SL_bottom => GetBitmap("SL_bottom");
        internal static Bitmap SL_down => GetBitmap("SL_down");
        internal static Bitmap SL_instance => GetBitmap("SL_instance");
        internal static Bitmap SL_left => GetBitmap("SL_left");
        internal static Bitmap SL_read_only => GetBitmap("SL_read_only");
        internal static Bitmap SL_refresh => GetBitmap("SL_refresh");
        internal static Bitmap SL_right => GetBitmap("SL_right");
        internal static Bitmap SL_top => GetBitmap("SL_top");
        internal static Bitmap SL_type => GetBitmap("SL_type");
        internal static Bitmap SL_up => GetBitmap("SL_up");
    }
}
