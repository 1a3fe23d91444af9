/*
 * Represents one conflicting property with a left and a right value for binding in a view.
 * PreferRightValue chooses which side wins, and setting it notifies both itself and the derived
 * MergeDirection arrow. PropertyDisplayName falls back to PropertyName when no display name is
 * set.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace FENRATRA.Talnedor.UI.WPF.Model
{
    public class ConflictItem : INotifyPropertyChanged
    {
        private string _propDisplayName;
        private bool _preferRightValue;

        public string ManagerObjectName { get; set; }
        public string ObjectType { get; set; }
        public string ObjectName { get; set; }
        public string ReadableObjectName { get; set; }
        public string PropertyName { get; set; }
        public string PropertyDisplayName
        {
            get
            {
                // Both a null and an empty display name fall back to the raw PropertyName.
                if (!string.IsNullOrEmpty(_propDisplayName))
                {
                    return _propDisplayName;
                }
                return PropertyName;
            }
            set => _propDisplayName = value;
        }
        public string LeftValue { get; set; }
        public string RightValue { get; set; }
        public string LeftDisplayValue { get; set; }
        public string RightDisplayValue { get; set; }

        /// <summary>
        /// Exact, case-sensitive comparison with the type name string.
        /// </summary>
        public bool IsSimulationScript => ObjectType == "SimulationScript";
        public bool PreferRightValue
        {
            get
            {
                return _preferRightValue;
            }
            set
            {
                _preferRightValue = value;
                OnPropertyChanged(nameof(PreferRightValue));
            }
        }
        public string MergeDirection => PreferRightValue ? "->" : "<-";

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
            if (name.Equals("PreferRightValue"))
            {
                // MergeDirection has no setter, so its change is raised here. The nested call
                // passes "MergeDirection", which fails the check, so the recursion stops after one
                // level.
                OnPropertyChanged(nameof(MergeDirection));
            }
        }
    }
}
