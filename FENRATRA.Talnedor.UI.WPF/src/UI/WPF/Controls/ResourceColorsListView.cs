/*
 * List view of resource colours filtered by typed text. An item stays when its name, its primary
 * or secondary colour, its flash setting or its flash rate, each turned into a string, contains
 * the filter text regardless of case.
 */
using FENRATRA.Talnedor;
using FENRATRA.Talnedor.Interfaces;
using FENRATRA.Talnedor.UI.WPF;
using FENRATRA.Talnedor.UI.WPF.Controls;
using FENRATRA.UI;

namespace FENRATRA.Talnedor.UI.WPF.Controls
{
    #region SYSTEM RESOURCE COLORS
    internal class ResourceColorsListView : FilterSortListView
    {
        protected override bool FilterCallback(object item)
        {
            // Check each property of the item for our string.
            IResourceColor o = item as IResourceColor;
            // Items that are not resource colours are always hidden.
            if (o == null) return false;

            if (
                Filter.Matches(o.Name) ||
                Filter.Matches(o.PrimaryColor.ToString()) ||
                Filter.Matches(o.SecondaryColor.ToString()) ||
                Filter.Matches(o.Flash.ToString()) ||
                Filter.Matches(o.FlashRate.ToString()))
            {
                return true;
            }
            return false;
        }
    }
    #endregion SYSTEM RESOURCE COLORS
}
