using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace FENRATRA.Talnedor.UI.WPF
{
    public partial class UserControlBase
    {
        /// <summary>The names of the installed font families, sorted, for the control panels' font lists.</summary>
        protected List<string> AllFonts { get; private set; }

        /// <summary>Reads the installed font families into AllFonts.</summary>
        protected void InitSystemFonts()
        {
            AllFonts = Fonts.SystemFontFamilies.Select(f => f.Source).OrderBy(n => n).ToList();
        }
    }
}
