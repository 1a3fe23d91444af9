/*
 * Declares the members each control shares: naming, parent and window links, position and size,
 * anchoring and docking, visibility, a menu and a template. Every IControl interface shown here
 * builds on it, directly or through ISingleStateControlLogic.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FENRATRA.Talnedor.Controls
{
    public interface IControlLogic : IBaseObject
    {
        string FullPathName { get; }
        string Alias { get; set;}
        /// <summary>
        /// The new modifier hides IBaseObject's Parent, so code that uses this interface type
        /// reaches this get-and-set member.
        /// </summary>
        new IBaseObject Parent { get; set; }
        string ParentName { get; }
        bool IsContainer { get; }
        IWindow Window { get; set; }
        bool IsLocked { get; set; }
        Point Location { get; set; }
        int X { get; set; }
        int Y { get; set; }
        int Width { get; set; }
        int Height { get; set; }
        AnchorStyles Anchor { get; set; }
        void SetAnchor(bool left, bool top, bool right, bool bottom);
        bool IsAnchorLeft { get; set; }
        bool IsAnchorTop { get; set; }
        bool IsAnchorRight { get; set; }
        bool IsAnchorBottom { get; set; }
        DockStyle Dock { get; set; }
        bool Visible { get; set; }
        IResourceMenu Menu { get; set; }
        ITemplate Template { get; set; }

        bool Clone(Guid sourceObjectId);

        Color GetPrimaryColorFromResourceColor(IResourceColor resourceColor, Color defaultColor);
    }
}
