/*
 * Extension methods that keep a window on a monitor. IsOnScreen tests whether the form's whole
 * rectangle fits in some screen's working area. ForceToBeInScreen defers its correction to the
 * Shown event. At that point it finds the screen holding the form's top-left corner and shifts the
 * form inside that screen's bounds, or moves it to (0,0) when no screen holds the corner.
 */
using System.Drawing;
using System.Windows.Forms;

namespace FENRATRA
{
    public static class ExtensionsForm
    {
        public static bool IsOnScreen(this Form form)
        {
            // Returns true only if the whole rectangle lies inside a single screen's working area,
            // so a form straddling two monitors gives false.
            foreach (Screen screens in Screen.AllScreens)
            {
                Rectangle formRectangle = new Rectangle(form.Left, form.Top, form.Width, form.Height);
                if (screens.WorkingArea.Contains(formRectangle))
                {
                    return true;
                }
            }

            return false;
        }

        public static void ForceToBeInScreen(this Form form)
        {
            // The correction waits for Shown, so it uses the size and location the form has once
            // it is displayed.
            form.Shown += (s, e) => {
                _ForceToBeInScreen(form);
            };
        }

        private static void _ForceToBeInScreen(this Form form)
        {
            Screen screen = GetScreenThatContainsThisForm(form);
            if (screen == null)
            {
                form.Location = new Point(0, 0);
                return;
            }
            else
            {
                if (form.Location.X + form.Width > screen.Bounds.Right) // right
                {
                    form.Location = new Point(screen.Bounds.Right - form.Width, form.Location.Y);

                }

                if (form.Location.Y + form.Height > screen.Bounds.Bottom) // bottom
                {
                    form.Location = new Point(form.Location.X, screen.Bounds.Bottom - form.Height);

                }

                // Left and top are checked after right and bottom, so they win when the form is
                // larger than the screen: with bounds 0..1920, width 2000 and X 100, X first
                // becomes -80, then 0.
                if (form.Location.X < screen.Bounds.Left) // left
                {
                    form.Location = new Point(screen.Bounds.Left, form.Location.Y);

                }

                if (form.Location.Y < screen.Bounds.Top) // top
                {
                    form.Location = new Point(form.Location.X, screen.Bounds.Top);
                }
            }
        }

        private static Screen GetScreenThatContainsThisForm(this Form form)
        {
            foreach (var screen in Screen.AllScreens)
            {
                var tx = form.Location.X;
                var ty = form.Location.Y;

                var screenLeft = screen.Bounds.Left;
                var screenRight = screen.Bounds.Right;
                var screenTop = screen.Bounds.Top;
                var screenBottom = screen.Bounds.Bottom;

                // Only the top-left corner is tested, with all four edges inclusive, and the first
                // matching screen in AllScreens order is returned.
                if (tx >= screenLeft && tx <= screenRight && ty >= screenTop && ty <= screenBottom)
                {
                    return screen;
                }
            }

            return null;
        }
    }
}
