/*
 * Builds WPF brushes for alarm-priority colors and caches them by color name in one shared
 * instance. Init must run first: it stores the project and an owner element, then walks every
 * alarm priority and adds its four state colors to the cache. GetColorByName then hands out the
 * cached brush. A color with Flash set gets a brush whose Color property is animated by a
 * storyboard started on the owner element. The owner must therefore be set before any brush is
 * created, and one flashing brush instance is shared by every caller that asks for that name.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;

namespace FENRATRA.Talnedor.Operator.UI.WPF.AlarmDisplay
{
    public class AlarmColorService
    {
        private static AlarmColorService _instance;
        private ISym3Project project;
        private FrameworkElement owner;
        /// <summary>
        /// Cache keyed by color name; the first color registered under a name wins and later colors
        /// with the same name are skipped.
        /// </summary>
        private Dictionary<string, SolidColorBrush> dico = new Dictionary<string, SolidColorBrush>();

        public static AlarmColorService Instance
        {
            get
            {
                if (_instance == null) 
                {
                    // Created on first access with no project; Init supplies the project and owner
                    // afterwards.
                    _instance = new AlarmColorService();
                }
                return _instance;
            }
        }

        private AlarmColorService()
        {
            
        }

        public void Init(ISym3Project project, FrameworkElement owner)
        {
            this.project = project;
            // The owner is stored before the loop because CreateFlashingColorBrush uses it while
            // the colors are added; calling Init again keeps earlier entries since AddColor skips
            // names already cached.
            this.owner = owner;

            // add colors for all priorities colors
            foreach (IAlarmPriority p in project.AlarmPriorities)
            {
                this.AddColor(p.ActiveAcknowledgedColor);
                this.AddColor(p.InActiveAcknowledgedColor);
                this.AddColor(p.ActiveUnAcknowledgedColor);
                this.AddColor(p.InActiveUnAcknowledgedColor);
            }
        }

        public SolidColorBrush GetColorByName(string name)
        {
            // Returns null both for unknown names and when Init has not been called yet.
            if (!dico.ContainsKey(name))
                return null;

            return dico[name];
            
        }

        private void AddColor(IResourceColor colorToAdd)
        {
            if (colorToAdd == null)
                return;

            if (dico.ContainsKey(colorToAdd.Name))
                return;

            dico.Add(colorToAdd.Name, CreateColorBrush(colorToAdd));
        }

        private System.Windows.Media.SolidColorBrush  CreateColorBrush(IResourceColor rc)
        {
            // Copies the primary color channel by channel into a WPF Color; flashing colors also
            // pass the secondary color and FlashRate, used as the length of one full cycle in
            // milliseconds.
            if (!rc.Flash)
                return new SolidColorBrush(System.Windows.Media.Color.FromArgb(rc.PrimaryColor.A, rc.PrimaryColor.R, rc.PrimaryColor.G, rc.PrimaryColor.B));
            else
                return CreateFlashingColorBrush(System.Windows.Media.Color.FromArgb(rc.PrimaryColor.A, rc.PrimaryColor.R, rc.PrimaryColor.G, rc.PrimaryColor.B), System.Windows.Media.Color.FromArgb(rc.SecondaryColor.A, rc.SecondaryColor.R, rc.SecondaryColor.G, rc.SecondaryColor.B), rc.FlashRate, this.owner);
                
        }

        private SolidColorBrush CreateFlashingColorBrush(Color c1, Color c2, double durationInMs, FrameworkElement element)
        {
            var brush = new SolidColorBrush();
            brush.Color = c1;

            // register the brush by name so the storyboard can target it
            string sName = $"FlashColor_{brush.GetHashCode()}";
            // The storyboard finds its target by name in the owner's name scope, so the brush is
            // registered there under a name built from its hash code.
            element.RegisterName(sName, brush);
            var animation = new ColorAnimationUsingKeyFrames();
            var keyframe1 = new DiscreteColorKeyFrame(c1, KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(0)));
            // With FlashRate 1000 the brush shows c1 from 0 ms and switches to c2 at 500 ms, then
            // the 1000 ms cycle repeats forever.
            var keyframe2 = new DiscreteColorKeyFrame(c2, KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(durationInMs / 2)));
            animation.KeyFrames.Add(keyframe1);
            animation.KeyFrames.Add(keyframe2);
            animation.Duration = TimeSpan.FromMilliseconds(durationInMs);
            animation.RepeatBehavior = RepeatBehavior.Forever;

            Storyboard.SetTargetName(animation, sName);
            Storyboard.SetTargetProperty(animation, new PropertyPath(SolidColorBrush.ColorProperty));
            var storyboard = new Storyboard
            {
                Children = { animation }
            };

            // element is the owner of the control that displays the color
            storyboard.Begin(element);

            return brush;
        }

    }
}
