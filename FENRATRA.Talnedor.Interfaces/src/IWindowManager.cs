using System;
using System.Collections.ObjectModel;
using FENRATRA.Talnedor.Controls;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Manages windows and looks up their controls by id or by type name.
    /// </summary>
    public interface IWindowManager : IBaseManagerCollection
    {
        /// <summary>
        /// Gets a control by ID. null if not exists.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        IControlLogic GetControlById(Guid id);

        /// <summary>
        /// Returns a list of all of the controls filtered by a type name.
        /// </summary>
        /// <param name="typeName"></param>
        /// <returns></returns>
        ObservableCollection<IControlLogic> GetAllControlsByTypeName(string typeName);
    }
}
