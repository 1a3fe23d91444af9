using System.Collections.Generic;
using System.Xml.Serialization;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Specifies which nodes should be expanded when project explorer is expanded.
    /// </summary>
    public enum ExpandMode { All, NoneExceptRoot, OnlyFirstLevel }

    /// <summary>
    /// Describes what features a tree view available in TALNEDOR must support.
    /// </summary>
    public interface IProjectExplorer : IProjectable
    {
        /// <summary>
        /// Initializes this control instance for use.
        /// </summary>
        void Init();

        /// <summary>
        /// Removes all objects from the tree view control.
        /// </summary>
        void Clear();

        /// <summary>
        /// Gets or sets the image list that is used by the tree view.
        /// </summary>
        object ImageList { get; set; }

        /// <summary>
        /// Appends new special folder to the tree view.
        /// </summary>
        /// <param name="name">The text that is displayed in the tree view next to the folder's icon.</param>
        /// <param name="objectTypeName">Support for creation id done by right-clicking folder and selecting actions which create related types.</param>
        /// <param name="indexImageClosed">Zero based index of the icon that will be displayed when folder is not expanded.</param>
        /// <param name="indexImageOpened">Zero based index of the icon that will be displayed when folder is expanded.</param>
        /// <param name="parentPath">The path for a folder this folder will be directly under (specified in slash-delimited form, for example, Tag/Data/Objects).</param>
        /// <param name="tag">Related object instance.</param>
        void AddSystemFolder(string name, string objectTypeName, int indexImageClosed, int indexImageOpened, string parentPath, object tag);
        /// <summary>
        /// Overload without parentPath, for folders that have no parent folder path.
        /// </summary>
        void AddSystemFolder(string name, string objectTypeName, int indexImageClosed, int indexImageOpened, object tag);

        /// <summary>
        /// Appends new special folder that maps specified manager to the tree view.
        /// </summary>
        /// <param name="manager">Folder related to this manager.</param>
        /// <param name="indexImageClosed">Zero based index of the icon that will be displayed when folder is not expanded.</param>
        /// <param name="indexImageOpened">Zero based index of the icon that will be displayed when folder is expanded.</param>
        void AddSystemFolder(IBaseManager manager, int indexImageClosed, int indexImageOpened);

        /// <summary>
        /// Starts editing the label text of the specified folder.
        /// </summary>
        /// <param name="value"></param>
        void Edit(IBaseObject value);

        /// <summary>
        /// Selects the specified project node.
        /// </summary>
        void Select(IBaseObject value);

        /// <summary>
        /// Selects the specified project node and optionally scrolls it into view.
        /// </summary>
        void Select(IBaseObject value, bool locate);

        void UnselectAll();

        /// <summary>
        /// Gets or sets selected project item.
        /// </summary>
        List<IBaseObject> SelectedObjects { get; set; }

        /// <summary>
        /// Ensures that the selected node is visible, scrolling the tree view control if necessary.
        /// </summary>
        void LocateSelection();
        /// <summary>
        /// Freeze holds tree updates during bulk changes; always pair it with UnFreeze.
        /// </summary>
        void Freeze();

        void UnFreeze();

        void Collapse();

        void Expand(ExpandMode mode);

        /// <summary>
        /// nForwardOrBackward gives the search direction; SearchNext and SearchPrevious continue
        /// from the last search.
        /// </summary>
        void Search(string textToFind, int nForwardOrBackward, bool bMatchCase, bool bMatchWholeWord);

        void SearchPrevious();
        void SearchNext();

        /// <summary>
        /// Number of matches found by the last Search.
        /// </summary>
        int SearchFoundCount { get; }

        event ProjectExplorerDoubleClickedEventHandler OnProjectExplorerDoubleClicked;
        event ProjectExplorerActionCalledEventHandler OnProjectExplorerActionCalled;
        event ProjectExplorerSelectionChangedEventHandler OnProjectExplorerSelectionChanged;
        event ProjectExplorerSystemFolderSelectedEventHandler OnProjectExplorerSystemFolderSelected;

        bool HasFocus { get; }
    }
}
