using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace FENRATRA.Talnedor
{
    public interface IResourceAudio : IBaseObject
    {
        /// <summary>
        /// Path the audio was imported from; the extension is kept separately.
        /// </summary>
        string OriginalSourceFilePath { get; set; }
        string AudioFileExtension { get; set; }

        /// <summary>
        /// Play the sound reference in the audio object
        /// </summary>
        void Play(bool loop);

        /// <summary>
        /// Pause the sound reference in the audio object
        /// </summary>
        void Pause();

        /// <summary>
        /// Stop the sound reference in the audio object
        /// </summary>
        void Stop();
    }

    /// <summary>
    /// StopAll halts every sound the manager is playing, including looped ones.
    /// </summary>
    public interface IResourceAudioManager : IBaseManagerCollection
    {
        /// <summary>
        /// Create an IResourceAudio item in the manager from a file
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns>An Audio resource</returns>
        IResourceAudio NewFromFile(string filePath);


        /// <summary>
        /// Stop all the audio playing from the manager
        /// </summary>
        void StopAll();
    }

    /// <summary>
    /// Class implement basic selectable object.
    /// Selectable object can be used to edit some object properties
    /// that are then shown through some popup panel.
    /// This class is use to hold the constant values
    /// </summary>
    public interface IResourceColor : ISplitableBaseObject
    {
        System.Drawing.Color PrimaryColor { get; set; }
        System.Drawing.Color SecondaryColor { get; set; }
        bool Flash { get; set; }
        /// <summary>
        /// Flash toggles between the primary and secondary colours and raises OnColorFlash.
        /// </summary>
        uint FlashRate { get; set; }
        int TransparencyPercent { get; set; }
        /// <summary>
        /// Read only; set transparency through TransparencyPercent.
        /// </summary>
        int Alpha { get; }
        /// <summary>
        /// Null when no colour is active.
        /// </summary>
        Nullable<System.Drawing.Color> ActiveColor { get; set; }
        /// <summary>
        /// Colours converted to OLE integer form for native consumers.
        /// </summary>
        int PrimaryColorOle { get; }
        int SecondaryColorOle { get; }
        event EventHandler OnColorFlash;
        int Index { get; set; }

    }

    public interface IResourceColorManager : IBaseManagerCollection
    {
        /// <summary>
        /// Starts flashing of each color object with Flash property = true
        /// </summary>
        void StartAllFlashingColors();

        /// <summary>
        /// Stops flashing of each color object
        /// </summary>
        void StopAllFlashingColors();
    }

    public interface IResourceFont : IBaseObject
    {
        string FontFamily { get; set; }
        uint FontSize { get; set; }
        FontStyle FontStyle { get; set; }
        HorizontalAlignment FontAlignment { get; set; }
        IResourceColor FontColor { get; set; }
        /// <summary>
        /// System.Drawing.Font built from the family, size and style.
        /// </summary>
        Font MicrosoftFont { get; }
    }

    public interface IResourceFontAlignment
    {
        /// <summary>
        /// Numeric value paired with its display name.
        /// </summary>
        int Value { get; set; }
        string Alignment { get; set; }
    }

    public interface IResourceFontManager : IBaseManagerCollection
    {
        List<IResourceFontStyle> ResourceFontStyles { get; }
        List<IResourceFontAlignment> ResourceFontAlignments { get; }
    }

    public interface IResourceFontStyle
    {
        int Value { get; set; }
        string Style { get; set; }
    }

    public interface IResourceImage : IBaseObject
    {
        int Width { get; }
        int Height { get; }
        Image Image { set; get; }
        Image PreviewImage { get; }
        string Extension { get; set; }

        /// <summary>
        /// Replaces the image content from a file; Width and Height follow the new image.
        /// </summary>
        void UpdateFromFile(string filePath);
    }

    public interface IResourceImageManager : IBaseManagerCollection
    {
        IResourceImage NewFromFile(string filePath);
    }

    /// <summary>
    /// Class implement selectable popup menu.
    /// The Popup Menu is normally show by right click
    /// </summary>
    public interface IResourceMenu : IBaseObject
    {
        ObservableCollection<IResourceMenuItem> MenuItems { get; }
        IResourceMenuItem NewItem();
        void RemoveItem(IResourceMenuItem item);
        IResourceMenuItem GetItem(string displayText);
        /// <summary>
        /// index picks among items that share the same display text.
        /// </summary>
        IResourceMenuItem GetItem(string displayText, int index);
        bool IsDefaultAction { get; set; }
    }

    public interface IResourceMenuItem : IStorable
    {
        bool IsSeparator { get; set; }
        string Text { get; set; }
        IBaseAction Action { get; set; }
        /// <summary>
        /// Menu item permissions; PermissionSet exposes them through IPermissionSet.
        /// </summary>
        ObservableCollection<IPermission> Permissions { get; }
        IPermissionSet PermissionSet { get; }
        bool OnMenuItemClickedEventLogEnabled { get; set; }
        string OnMenuItemClickedEventLogText { get; set; }
        IResourceMenu Menu { get; }

        /// <summary>
        /// Compares this instance to another menu item.
        /// </summary>
        /// <param name="rightMenuItem">Menu item to compare with.</param>
        /// <returns>Comparison result.</returns>
        ICompareResult Compare(IResourceMenuItem rightMenuItem);
    }

    /// <summary>
    /// This interface shows a Pop-Up style window.
    /// </summary>
    public interface IResourceMenuItemOpenPopupWindow : IResourceMenuItem, IStorable
    {
        /// <summary>
        /// X and Y are the popup position.
        /// </summary>
        IWindow Window { get; set; }
        int X { get; set; }
        int Y { get; set; }
    }

    /// <summary>
    /// This interface shows a normal window.
    /// </summary>
    public interface IResourceMenuItemOpenWindow : IResourceMenuItem, IStorable
    {
        IWindow Window { get; set; }
        IFrame Frame { get; set; }
    }

    public interface IResourceText : IBaseObject
    {
        string Key { get; set; }
        string Value { get; set; }
        /// <summary>
        /// Translations are keyed by language Guid; RemoveTranslation accepts either the language
        /// or its key.
        /// </summary>
        void SetTranslation(ILanguage language, string newValue);
        string GetTranslation(ILanguage language);
        List<string> GetAllTranslations();
        void RemoveTranslation(ILanguage language);
        void RemoveTranslation(Guid key);
        IDictionary<Guid, string> Translations { get; }
    }

    public interface IResourceTextManager : IBaseManagerCollection
    {
        /// <summary>
        /// Returns the text translated into the given language.
        /// </summary>
        string Resolve(ILanguage language, string text);
        List<string> ResolveAll(string text);
        /// <summary>
        /// Drops translations for languages that are no longer in the manager.
        /// </summary>
        void RemoveLanguagesNotInList(ILanguageManager languages);
    }

    public interface IResourcesMap : IBaseObject
    {
        /// <summary>
        /// WinForms BindingSource so grids bind to the map items directly.
        /// </summary>
        BindingSource BindingMapItems { get; }
        void RemoveMapItem(IResourcesMapItem item);
        IResourcesMapItem AddMapItem(Guid resourceId);
    }

    public interface IResourcesMapItem : IBaseObject
    {
        string Value { get; set; }
        Guid ResourceId { get; set; }
    }
}
