/*
 * Label attached to an owning equipment, with text, font and backdrop colours, a style, size
 * settings, visibility, always-on-top and billboard flags, and an optional symbol.
 */
using System.Drawing;

namespace FENRATRA.Talnedor
{
    public interface IAttachedLabel
    {
        IBaseEquipment Owner { get; }

        string Text { get; set; }
        bool IsVisible { get; set; }
        Color FontColor { get; set; }
        Color BackDropColor { get; set; }
        AttachedLabelStyle Style { get; set; }
        bool IsFixedSize { get; set; }
        double FontSize { get; set; }

        /// <summary>
        /// Position is set in one call that takes all three coordinates, not through separate
        /// properties.
        /// </summary>
        void SetPosition(double x, double y, double z);
        bool IsAlwaysOnTop { get; set; }
        bool IsBillboard { get; set; }

        bool IsSymbolVisible { get; set; }
        /// <summary>
        /// The symbol is chosen by a numeric index, and SymbolSize sets how large it is drawn.
        /// </summary>
        void SetSymbol(uint index);
        float SymbolSize { get; set; }

        float CharSize { get; set; }
        bool IsFixedSizeInPixelsEnabled { get; set; }
    }
}
