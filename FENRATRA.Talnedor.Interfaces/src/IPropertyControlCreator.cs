using System.Windows.Controls; // resharper disable once RedundantExtendsListEntry

namespace FENRATRA.Talnedor
{
    /// <summary> Defines the methods to get and create property control widgets. </summary>
    public interface IPropertyControlCreator : IProjectable
    {
        /// <summary> Returns a control for the given type name. </summary>
        object GetPropertyUserControl(string typeName);

        /// <summary> Create a control for the given type name. </summary>
        UserControl CreateControlPerType(string typeName);
    }
}
