/*
 * Base for view models that tell bindings about property changes through INotifyPropertyChanged,
 * passing the changed property's name.
 */
using System;
using System.ComponentModel;

namespace FENRATRA.Talnedor.UI.WPF
{
    public class ViewModelBase : INotifyPropertyChanged
    {
        #region Events
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Methods

        protected void NotifyPropertyChanged(String name)
        {
            // Nothing is raised when no handler is subscribed.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        #endregion
    }
}
