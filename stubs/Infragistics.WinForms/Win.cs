// Stand-in for the Infragistics WinForms core namespace (Infragistics.Win): appearances, the shared
// enumerations and the colour scheme table the code sets. Built on System.Drawing / WinForms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win
{
    public enum DefaultableBoolean { Default, True, False }

    public enum UIElementBorderStyle { Default, None, Solid, Dotted, Inset, Raised }

    public enum GradientStyle { Default, None, Vertical, Horizontal, ForwardDiagonal, BackwardDiagonal }

    public enum GradientAlignment { Default, Element, Client, Form }

    public enum ImageStyle { Default, Centered, Stretched, Tiled }

    public enum TextTrimming { Default, None, Character, EllipsisCharacter, Word, EllipsisWord }

    public enum UIElementButtonStyle { Default, Button, Flat, FlatBorderless, Borderless, Office2007RibbonButton }

    public enum ToolTipImage { Default, None, Info, Warning, Error }

    public enum DropDownStyle { DropDown, DropDownList }

    public enum Office2007ColorScheme { Blue, Black, Silver }

    /// <summary>The colour scheme the Office 2007 look draws with, for the whole process.</summary>
    public static class Office2007ColorTable
    {
        public static Office2007ColorScheme ColorScheme { get; set; }

        /// <summary>Background and edge colours the stand-in controls paint with for the current scheme.</summary>
        internal static Color Back
        {
            get
            {
                switch (ColorScheme)
                {
                    case Office2007ColorScheme.Black: return Color.FromArgb(83, 83, 83);
                    case Office2007ColorScheme.Silver: return Color.FromArgb(208, 212, 221);
                    default: return Color.FromArgb(191, 219, 255);
                }
            }
        }

        internal static Color Light
        {
            get { return ControlPaint.Light(Back, 0.6f); }
        }
    }

    /// <summary>A set of visual settings; null colours (Color.Empty) mean "not set".</summary>
    public class Appearance
    {
        public Color BackColor { get; set; }
        public Color BackColor2 { get; set; }
        public GradientAlignment BackGradientAlignment { get; set; }
        public GradientStyle BackGradientStyle { get; set; }
        public Color BorderColor { get; set; }
        public Color ForeColor { get; set; }
        /// <summary>An Image, or an index into the owner's image list.</summary>
        public object Image { get; set; }
        public Image ImageBackground { get; set; }
        public ImageStyle ImageBackgroundStyle { get; set; }
        public string TextHAlignAsString { get; set; }
        public TextTrimming TextTrimming { get; set; }

        /// <summary>Fills a rectangle with the back colour(s) and background image of this appearance.</summary>
        internal void PaintBackground(Graphics g, Rectangle r, Color fallback)
        {
            Color c1 = BackColor.IsEmpty ? fallback : BackColor;
            if (r.Width <= 0 || r.Height <= 0)
                return;
            if (!BackColor2.IsEmpty && (BackGradientStyle == GradientStyle.Vertical || BackGradientStyle == GradientStyle.Horizontal))
            {
                using (var b = new System.Drawing.Drawing2D.LinearGradientBrush(r, c1, BackColor2, BackGradientStyle == GradientStyle.Vertical ? 90f : 0f))
                    g.FillRectangle(b, r);
            }
            else
            {
                using (var b = new SolidBrush(c1))
                    g.FillRectangle(b, r);
            }
            if (ImageBackground != null)
            {
                switch (ImageBackgroundStyle)
                {
                    case ImageStyle.Centered:
                        g.DrawImage(ImageBackground, r.X + (r.Width - ImageBackground.Width) / 2, r.Y + (r.Height - ImageBackground.Height) / 2);
                        break;
                    case ImageStyle.Tiled:
                        using (var tb = new TextureBrush(ImageBackground))
                            g.FillRectangle(tb, r);
                        break;
                    default:
                        g.DrawImage(ImageBackground, r);
                        break;
                }
            }
        }

        /// <summary>The image as a bitmap, or null when it is unset or an image-list index.</summary>
        internal Image ImageAsImage
        {
            get { return Image as Image; }
        }
    }

    /// <summary>Base of the small controls the dock manager places on a form (unpinned tab areas, auto-hide host).</summary>
    public class ManagedContainerControlBase : Control
    {
        public Component Owner { get; set; }
    }

    /// <summary>Ordered collection with optional keys, the common shape of the keyed collections below.</summary>
    public class KeyedCollectionBase<T> : IEnumerable<T>, IEnumerable where T : class
    {
        internal readonly List<T> items = new List<T>();
        private readonly Func<T, string> keyOf;

        internal KeyedCollectionBase(Func<T, string> keyOf)
        {
            this.keyOf = keyOf;
        }

        internal event EventHandler Changed;

        public int Count
        {
            get { return items.Count; }
        }

        public T this[int index]
        {
            get { return items[index]; }
        }

        /// <summary>The item with the key, or null.</summary>
        public T this[string key]
        {
            get { return items.Find(i => keyOf(i) == key); }
        }

        public bool Exists(string key)
        {
            return items.Exists(i => keyOf(i) == key);
        }

        public int IndexOf(T item)
        {
            return items.IndexOf(item);
        }

        public bool Contains(T item)
        {
            return items.Contains(item);
        }

        internal virtual void OnAdding(T item)
        {
        }

        internal virtual void OnRemoved(T item)
        {
        }

        internal void AddItem(T item)
        {
            OnAdding(item);
            items.Add(item);
            RaiseChanged();
        }

        public void AddRange(T[] range)
        {
            foreach (T item in range)
            {
                OnAdding(item);
                items.Add(item);
            }
            RaiseChanged();
        }

        public void Remove(T item)
        {
            if (items.Remove(item))
            {
                OnRemoved(item);
                RaiseChanged();
            }
        }

        public void Clear()
        {
            var old = items.ToArray();
            items.Clear();
            foreach (T item in old)
                OnRemoved(item);
            RaiseChanged();
        }

        internal void RaiseChanged()
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return ((IEnumerable<T>)items.ToArray()).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
