using System.ComponentModel;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Project-wide settings for how bad-quality values are shown: colour, visibility and text.
    /// Changes are raised through INotifyPropertyChanged.
    /// </summary>
    public interface IGlobalProjectSettings : IStorable, INotifyPropertyChanged
    {
        /// <summary> Gets or sets the bad quality color.</summary>
        IResourceColor BadQualityColor { get; set; }
        /// <summary> Gets or sets the bad quality visibility.</summary>
        bool BadQualityVisibility { get; set; }
        /// <summary> Gets or sets the bad quality text.</summary>
        string BadQualityText { get; set; }
    }
}
