using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;

namespace FENRATRA.Talnedor.UI.WPF
{
    /// <summary>
    /// A proxy is a hidden binder. When the source is changed, the target is updated. When the target is changed, the source is updated.
    /// This class acts as a hidden intermediary that allows databinding between FrameworkElements in the visual tree and those outside it.
    /// </summary>
    public class Proxy : FrameworkElement
    {
        /// <summary>
        /// Out is only pushed when Out has a binding. An unbound Out keeps its own value and does
        /// not follow In.
        /// </summary>
        public static readonly DependencyProperty InProperty =
            DependencyProperty.Register("In",
            typeof(object),
            typeof(Proxy),
            new FrameworkPropertyMetadata(new PropertyChangedCallback(
                (p, args) => { if (BindingOperations.GetBinding(p, OutProperty) != null) { (p as Proxy).Out = args.NewValue; } })) 
            { BindsTwoWayByDefault = false, DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });

        public static readonly DependencyProperty OutProperty =
            DependencyProperty.Register("Out",
            typeof(object),
            typeof(Proxy),
            new FrameworkPropertyMetadata(new PropertyChangedCallback(
                (p, args) =>
                {
                    // Local values come from the In callback, so they are ignored here. Any other
                    // source means the Out binding wrote a value back.
                    if (DependencyPropertyHelper.GetValueSource(p, args.Property).BaseValueSource != BaseValueSource.Local)
                    {
                        Proxy proxy = p as Proxy;
                        object inVal = proxy.In;

                        // This is a reference comparison. When the written-back value differs from
                        // In, Out is reset to In, so In always wins.
                        if (args.NewValue != inVal)
                        {
                            // The reset is queued at DataBind priority so it runs after the
                            // current binding transfer finishes, not re-entrantly inside it.
                            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.DataBind, 
                                (Action)(() => proxy.Out = proxy.In));
                        }
                    }
                }))
            { BindsTwoWayByDefault = true, DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });

        public Proxy()
        {
            // Collapsed so the proxy never takes layout space or shows up in the tree it sits in.
            Visibility = Visibility.Collapsed;
        }
        
        public object In
        {
            get { return GetValue(InProperty); }
            set { SetValue(InProperty, value); }
        }
        public object Out
        {
            get { return GetValue(OutProperty); }
            set { SetValue(OutProperty, value); }
        }
    }
}
