using System.Drawing;
using System.Collections;
using FENRATRA.Talnedor;
using System.Collections.Generic;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// User-built equipment type. It can form a parent/child hierarchy, has its own icons and
    /// preview image, and can carry a macro and a simulation script.
    /// </summary>
    public interface ITypeMyEquipment : ITypeEquipment
    {
        /// <summary>
        /// Gets or sets the parent of this type
        /// </summary>
        ITypeMyEquipment Parent { get; set; }

        /// <summary>
        /// true if this object is a child of another MyEquipmentType.
        /// </summary>
        bool IsChild { get; }

        /// <summary>
        /// true if this object if parent of another MyEquipmentType
        /// </summary>
        bool IsMaster { get; }

        /// <summary>
        /// returns Children MyEquipmentType that belongs to this object.
        /// </summary>
        IList Children { get; }

        /// <summary>
        /// Add a child
        /// </summary>
        /// <param name="child"></param>
        void AddChild(ITypeMyEquipment child);

        /// <summary>
        /// Remove a child
        /// </summary>
        /// <param name="child"></param>
        void RemoveChild(ITypeMyEquipment child);

        /// <summary>
        /// Gets a image used as preview. Null if not set
        /// </summary>
        Image PreviewImage { get; }

        /// <summary>
        /// Sets a file used as a preview image
        /// </summary>
        /// <param name="file"></param>
        void SetPreviewImageFromFile(string file);

        /// <summary>
        /// Gets a image used as icon 16. Null if not set.
        /// </summary>
        Image CustomIcon16 { get; }

        /// <summary>
        /// Gets a image used as icon 32. Null if not set.
        /// </summary>
        Image CustomIcon32 { get; }

        /// <summary>
        /// Sets a file used as icon 16
        /// </summary>
        /// <param name="file"></param>
        void SetCustomIcon16FromFile(string file);

        /// <summary>
        /// Sets a file used as icon 32
        /// </summary>
        /// <param name="file"></param>
        void SetCustomIcon32FromFile(string file);

        /// <summary>
        /// Gets or sets the macro on create
        /// </summary>
        string MacroOnCreate { get; set; }
        /// <summary>
        /// Flag that goes with MacroOnCreate. It is set separately from the macro text.
        /// </summary>
        bool HasMacroOnCreate { get; set; }

        /// <summary>
        /// Gets or sets the simulation script
        /// </summary>
        string SimulationScript { get; set; }

        /// <summary>
        /// Flag that goes with SimulationScript. It is set separately from the script text.
        /// </summary>
        bool HasSimulationScript { get; set; }

        /// <summary>
        /// Gets the full macro - equipment macro code + parent master macro code
        /// </summary>
        /// <param name="sym3Product"></param>
        /// <returns></returns>
        string GetFullMacro(Sym3SuiteProduct sym3Product);

        /// <summary>
        /// ShortName and UpdateName are separate settable values; neither is derived from the type
        /// name here.
        /// </summary>
        string ShortName { get; set; }
        bool UpdateName { get; set; }
    }
}
