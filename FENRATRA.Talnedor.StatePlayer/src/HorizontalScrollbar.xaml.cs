/*
 * Implements a horizontal scrollbar with a draggable indicator on a canvas inside gridScrollArea,
 * and maps the indicator's pixel position to an offset in content units. The owner passes content
 * and visible lengths to UpdatePositionAndScale. That method sizes the indicator, keeps the
 * visible start offset when sizes change, clamps the indicator and places it. SetScrollPosition,
 * dragging, arrow presses and track clicks each change m_IndicatorPosition and then call
 * UpdatePositionAndScale to redraw, and owners read StartPosition after OnScrollPositionUpdated
 * fires. Arrow and track presses repeat every 200 ms through DelayedExecutionService until
 * m_ScrollActive is cleared by a mouse-up, leave or enter handler, or when paging reaches the
 * pointer.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using FENRATRA.Talnedor.TourControl;

namespace FENRATRA.Talnedor.StatePlayer {
    /// <summary>
    /// Interaction logic for HorizontalScrollbar.xaml
    /// </summary>
    public partial class HorizontalScrollbar : UserControl {
        /// <summary>
        /// byUser is true for changes from dragging, arrow presses and track clicks and false for
        /// resize relayouts; SetScrollPosition and UpdatePositionAndScale pass on whatever their
        /// caller gives.
        /// </summary>
        public delegate void ScrollPositionUpdateDelegate(object sender, bool byUser);
        public event ScrollPositionUpdateDelegate OnScrollPositionUpdated;

        /// <summary>
        /// Content and visible lengths in the owner's units, as last passed to
        /// UpdatePositionAndScale; the position, size, width and mouse fields below are pixels
        /// within gridScrollArea.
        /// </summary>
        double m_ContentSize = 0.0;
        double m_DisplayedSize = 0.0;
        /// <summary>
        /// Left edge of the indicator, in pixels from the start of the track, kept by
        /// CheckIndicatorPosition between 0 and m_ScrollAreaWidth - m_IndicatorSize.
        /// </summary>
        double m_IndicatorPosition = 0.0;
        double m_IndicatorSize = 10.0;
        double m_ScrollAreaWidth = 0.0;
        double m_MouseStartDragX = 0.0;
        /// <summary>
        /// Distance from the indicator's left edge to the point where it was grabbed, so a drag
        /// keeps that point under the cursor.
        /// </summary>
        double m_MouseStartDragOffsetX = 0.0;
        double m_MouseEndDragX = 0.0;
        bool m_IsDragging = false;
        /// <summary>
        /// Gates the self-rescheduling Scroll and Skip loops, which take a step only while this is
        /// true.
        /// </summary>
        bool m_ScrollActive = false;

        public HorizontalScrollbar() {
            InitializeComponent();
            gridScrollbar.Background = SystemColors.ControlBrush;
            btnIndicator.Background = SystemColors.ScrollBarBrush;
        }

        /// <summary>
        /// Maps the free part of the track linearly onto the scrollable content range. Example:
        /// track 200, indicator 50, content 1000, displayed 250 and position 75 give 75 / 150 * 750
        /// = 375.
        /// </summary>
        public double StartPosition {
            get { 
                return m_IndicatorPosition / (m_ScrollAreaWidth - m_IndicatorSize) * (m_ContentSize - m_DisplayedSize);
            }
        }

        public double IndicatorEndPosition {
            get {
                return m_IndicatorPosition + m_IndicatorSize;
            }
        }

        public double ScrollAreaSize {
            get {
                return m_ScrollAreaWidth;
            }
        }

        /// <summary>
        /// Centres the indicator on posX (a pixel coordinate in the track), clamps it and notifies
        /// only if it moved.
        /// </summary>
        public void SetScrollPosition(double posX, bool byUser) {
            var prev = m_IndicatorPosition;
            m_IndicatorPosition = posX - (btnIndicator.ActualWidth * 0.5);
            CheckIndicatorPosition();

            if (prev != m_IndicatorPosition && OnScrollPositionUpdated != null) {
                OnScrollPositionUpdated(this, byUser);
            }

            // Needed to move the indicator on screen; this call notifies again only if the layout
            // changes the width or position a second time, because the new position is already
            // stored.
            UpdatePositionAndScale(m_ContentSize, m_DisplayedSize, byUser);
        }

        /// <summary>
        /// The lower bound is checked first; the upper bound is the track width minus the indicator
        /// width, so the indicator's right edge stays inside the track.
        /// </summary>
        private void CheckIndicatorPosition() {
            if (m_IndicatorPosition < 0) {
                m_IndicatorPosition = 0;
            } else {
                var maxPosition = m_ScrollAreaWidth - m_IndicatorSize;

                if (m_IndicatorPosition > maxPosition) {
                    m_IndicatorPosition = maxPosition;
                }
            }
        }

        /// <summary>
        /// Returns true if it raised OnScrollPositionUpdated. If the visible part covers all
        /// content, the indicator is hidden and reset to the start; otherwise its width follows the
        /// visible fraction and the content start offset is kept across size changes.
        /// </summary>
        public bool UpdatePositionAndScale(double containedSize, double displayedSize, bool byUser) {
            bool notified = false;
            double indicatorSize = 0.0;

            // Nothing to scroll, so the arrows are greyed and the indicator is hidden;
            // m_IndicatorSize and the canvas position stay as they were.
            if (displayedSize >= containedSize) {

                if (m_ContentSize != containedSize ||
                    m_DisplayedSize != displayedSize ||
                    m_ScrollAreaWidth != gridScrollArea.ActualWidth) {

                    m_ContentSize = containedSize;
                    m_DisplayedSize = displayedSize;
                    m_ScrollAreaWidth = gridScrollArea.ActualWidth;
                }

                btnIndicator.Visibility = Visibility.Hidden;
                polyLeftArrow.Fill = new SolidColorBrush(Colors.LightGray);
                polyRightArrow.Fill = new SolidColorBrush(Colors.LightGray);

                // Snaps back to the start, and notifies only if the indicator was not already
                // there.
                if (m_IndicatorPosition > 0) {
                    m_IndicatorPosition = 0;

                    if (OnScrollPositionUpdated != null) {
                        OnScrollPositionUpdated(this, byUser);
                    }

                    notified = true;
                }

                return notified;
            } else {
                var prevIndicatorPosition = m_IndicatorPosition;
                var prevIndicatorWidth = m_IndicatorSize;
                var scrollAreaWidth = gridScrollArea.ActualWidth;

                // The indicator width is the visible fraction of the track: 250 of 1000 on a
                // 200-pixel track gives 50. Widths below btnIndicator.MinWidth are raised to it.
                indicatorSize = (displayedSize / containedSize) * scrollAreaWidth;

                if (indicatorSize < btnIndicator.MinWidth) {
                    indicatorSize = btnIndicator.MinWidth;
                }

                // When any size changed, the indicator is moved so the content start offset stays
                // the same; StartPosition must be read before the fields below are overwritten,
                // because it uses the old sizes.
                if (m_DisplayedSize != displayedSize ||
                    containedSize != m_ContentSize ||
                    m_ScrollAreaWidth != scrollAreaWidth) {

                    // Skipped when no visible size has been stored yet, as on the first layout.
                    if (m_DisplayedSize != 0.0) {
                        var startPosition = StartPosition;

                        var ratio = (m_ContentSize / containedSize);

                        // ratio is old content over new content, so it is forced to 1 unless the
                        // content shrank below 1/2.25 of its old length; only then is the start
                        // offset divided by it.
                        if (Math.Abs(1.0 - ratio) < 1.25) {
                            ratio = 1.0;
                        }

                        // Inverse of StartPosition using the new sizes. Example: start 375,
                        // content 1000 unchanged, visible 250, track grows from 200 to 400 so the
                        // indicator becomes 100; the position is 375 / 750 * 300 = 150.
                        m_IndicatorPosition = (startPosition / ratio / (containedSize - displayedSize) * (scrollAreaWidth - indicatorSize));
                    }

                    m_ContentSize = containedSize;
                    m_DisplayedSize = displayedSize;
                    m_ScrollAreaWidth = scrollAreaWidth;
                }

                m_IndicatorSize = indicatorSize;
                btnIndicator.Width = m_IndicatorSize;
                btnIndicator.Visibility = Visibility.Visible;
                polyLeftArrow.Fill = new SolidColorBrush(Colors.Gray);
                polyRightArrow.Fill = new SolidColorBrush(Colors.Gray);

                // Clamped after the new width is stored, because a wider indicator lowers the
                // maximum position.
                CheckIndicatorPosition();

                if (prevIndicatorPosition != m_IndicatorPosition ||
                prevIndicatorWidth != m_IndicatorSize) {

                    if (OnScrollPositionUpdated != null) {
                        OnScrollPositionUpdated(this, byUser);
                    }

                    notified = true; ;
                }

                // Only this branch moves the indicator on the canvas.
                Canvas.SetLeft(btnIndicator, m_IndicatorPosition);
            }

            return notified;
        }

        /// <summary>
        /// Re-derives the indicator width and position from the new ActualWidth using the stored
        /// sizes, reported as not caused by the user.
        /// </summary>
        private void gridScrollbar_SizeChanged(object sender, SizeChangedEventArgs e) {
            UpdatePositionAndScale(m_ContentSize, m_DisplayedSize, false);
        }

        /// <summary>
        /// Starts a drag. It records the grab offset inside the indicator and captures the mouse,
        /// so move and up events keep reaching the indicator while the cursor is outside it.
        /// </summary>
        private void btnIndicator_MouseDown(object sender, MouseButtonEventArgs e) {
            m_MouseStartDragX = e.GetPosition(gridScrollArea).X;
            m_MouseStartDragOffsetX = m_MouseStartDragX - Canvas.GetLeft(btnIndicator);
            btnIndicator.CaptureMouse();
            m_IsDragging = true;
        }

        private void btnIndicator_MouseUp(object sender, MouseButtonEventArgs e) {
            m_MouseEndDragX = e.GetPosition(gridScrollArea).X;
            btnIndicator.ReleaseMouseCapture();
            m_IsDragging = false;
        }

        /// <summary>
        /// Uses the stored sizes. If m_ContentSize is 0 there is nothing to scroll, so 0 is returned.
        /// </summary>
        double GetIndicatorSize() {
            if (m_ContentSize == 0.0) {
                return 0.0;
            }
            // Uses the same proportional formula as UpdatePositionAndScale, but from the stored
            // fields; it serves as the base for arrow steps.
            double siz = (m_DisplayedSize / m_ContentSize) * m_ScrollAreaWidth;

            if (siz < btnIndicator.MinWidth) {
                siz = btnIndicator.MinWidth;
            }

            return siz;
        }

        private void btnIndicator_MouseMove(object sender, MouseEventArgs e) {
            if (m_IsDragging) {
                m_MouseEndDragX = e.GetPosition(gridScrollArea).X;
                var newX = m_MouseEndDragX;

                var prev = m_IndicatorPosition;

                // Keeps the grabbed point under the cursor; the result is then clamped to the
                // track, and UpdatePositionAndScale below applies it to the canvas.
                m_IndicatorPosition = newX - m_MouseStartDragOffsetX;
                m_MouseStartDragX = m_MouseEndDragX;

                CheckIndicatorPosition();

                if (prev != m_IndicatorPosition && OnScrollPositionUpdated != null) {
                    OnScrollPositionUpdated(this, true);
                }

                UpdatePositionAndScale(m_ContentSize, m_DisplayedSize, true);
            }
        }

        /// <summary>
        /// Hover highlight. Entering or leaving the indicator also clears the drag flag, so
        /// MouseMove stops moving it.
        /// </summary>
        private void btnIndicator_MouseEnter(object sender, MouseEventArgs e) {
            m_IsDragging = false;
            btnIndicator.Background = new SolidColorBrush( Darken(SystemColors.ScrollBarBrush.Color, 0.1));
        }

        private void btnIndicator_MouseLeave(object sender, MouseEventArgs e) {
            m_IsDragging = false;
            btnIndicator.Background = SystemColors.ScrollBarBrush;
        }

        /// <summary>
        /// Each arrow step moves a quarter of the indicator width, for example 12.5 pixels for a
        /// 50-pixel indicator, and repeats while the button is held.
        /// </summary>
        private void gridRightArrow_MouseDown(object sender, MouseButtonEventArgs e) {
            m_ScrollActive = true;
            Scroll(0.25 * GetIndicatorSize(), true);
        }

        private void gridLeftArrow_MouseDown(object sender, MouseButtonEventArgs e) {
            m_ScrollActive = true;
            Scroll(-0.25 * GetIndicatorSize(), true);
        }

        /// <summary>
        /// Moves the indicator by delta pixels, notifies, relayouts and schedules itself again
        /// after 200 ms with the same arguments; the first call that finds m_ScrollActive false
        /// ends the loop.
        /// </summary>
        void Scroll(double delta, bool byUser) {
            if (m_ScrollActive) {
                m_IndicatorPosition += delta;

                // Only the lower bound is clamped here, and the following UpdatePositionAndScale
                // clamps the upper bound; at either end the event is still raised on each step.
                if (m_IndicatorPosition < 0) {
                    m_IndicatorPosition = 0;
                }

                if (OnScrollPositionUpdated != null) {
                    OnScrollPositionUpdated(this, byUser);
                }

                UpdatePositionAndScale(m_ContentSize, m_DisplayedSize, byUser);

                DelayedExecutionService.DelayedExecute(() => {
                    Scroll(delta, byUser);
                }, 200);
            }
        }

        /// <summary>
        /// Track-click paging toward mouseX, one delta per 200 ms. If the next step would pass
        /// mouseX, the indicator is centred on it and the loop stops. Example: position 0, mouseX
        /// 100, delta 50, width 50: steps reach 50, then 100; the next would be 150, so the
        /// position becomes 75 and paging ends.
        /// </summary>
        void Skip(double delta, double mouseX, bool byUser) {
            if (m_ScrollActive) {
                var mx = mouseX;
                var pos = m_IndicatorPosition + delta;

                if (delta > 0.0) {
                    if (pos > mx) {
                        m_IndicatorPosition = mx - (btnIndicator.ActualWidth * 0.5);
                        // Clearing the flag makes the call scheduled below return at once.
                        m_ScrollActive = false;
                        delta = 0.0;
                    }
                } else {
                    if (pos < mx) {
                        m_IndicatorPosition = mx - (btnIndicator.ActualWidth * 0.5);
                        m_ScrollActive = false;
                        delta = 0.0;
                    }
                }

                m_IndicatorPosition += delta;

                CheckIndicatorPosition();

                if (OnScrollPositionUpdated != null) {
                    OnScrollPositionUpdated(this, byUser);
                }

                UpdatePositionAndScale(m_ContentSize, m_DisplayedSize, byUser);

                DelayedExecutionService.DelayedExecute(() => {
                    Skip(delta, mouseX, byUser);
                }, 200);
            }
        }

        /// <summary>
        /// Entering the control stops any repeat loop still running.
        /// </summary>
        private void UserControl_MouseEnter(object sender, MouseEventArgs e) {
            m_ScrollActive = false;
        }

        private void gridRightArrow_MouseUp(object sender, MouseButtonEventArgs e) {
            m_ScrollActive = false;
        }

        private void gridLeftArrow_MouseUp(object sender, MouseButtonEventArgs e) {
            m_ScrollActive = false;
        }

        /// <summary>
        /// Leaving an arrow stops its repeat and removes the hover highlight with a fully
        /// transparent brush.
        /// </summary>
        private void gridArrow_MouseLeave(object sender, MouseEventArgs e) {
            m_ScrollActive = false;
            var grid = (sender as Grid);
            grid.Background = new SolidColorBrush(Color.FromArgb(0, 0, 0, 0));
        }

        /// <summary>
        /// A click on the indicator starts a drag. Other clicks page right if they lie past the
        /// indicator's left edge and left otherwise; each step adds 0.2 times the visible length to
        /// the pixel position.
        /// </summary>
        private void gridScrollArea_MouseDown(object sender, MouseButtonEventArgs e) {
            if (btnIndicator.IsMouseOver) {
                btnIndicator_MouseDown(sender, e);
            } else {
                var startX = Canvas.GetLeft(btnIndicator);
                var mx = e.GetPosition(gridScrollArea).X;

                if (mx > startX) {
                    m_ScrollActive = true;
                    Skip(m_DisplayedSize * 0.2, mx, true);
                } else {
                    m_ScrollActive = true;
                    Skip(-m_DisplayedSize * 0.2, mx, true);
                }
            }
        }

        private void gridScrollArea_MouseLeave(object sender, MouseEventArgs e) {
            m_ScrollActive = false;
        }

        /// <summary>
        /// Ends a drag when released over the indicator, otherwise stops track paging.
        /// </summary>
        private void gridScrollArea_MouseUp(object sender, MouseButtonEventArgs e) {
            if (btnIndicator.IsMouseOver) {
                btnIndicator_MouseUp(sender, e);
            } else {
                m_ScrollActive = false;
            }
        }

        /// <summary>
        /// Subtracts inAmount * 255 from each colour channel, floored at 0, and keeps alpha; the
        /// byte cast truncates, so 0.1 turns 200 into 174.
        /// </summary>
        public static Color Darken(Color inColor, double inAmount) {
            return Color.FromArgb(inColor.A,
                (byte)Math.Max(0, inColor.R - 255 * inAmount),
                (byte)Math.Max(0, inColor.G - 255 * inAmount), 
                (byte)Math.Max(0, inColor.B - 255 * inAmount));
        }

        /// <summary>
        /// Hover highlight for an arrow grid, darker than the control colour by 0.1.
        /// </summary>
        private void gridArrow_MouseEnter(object sender, MouseEventArgs e) {
            var grid = (sender as Grid);
            grid.Background = new SolidColorBrush(Darken(SystemColors.ControlBrush.Color, 0.1));
        }
    }
}
