namespace FENRATRA.Talnedor.Equipment
{
    using System;
    using System.Reflection;

    using FENRATRA.Talnedor;

    /// <summary>
    /// Equipment type for a transfer unit. Apart from its type name and icons, all behaviour comes
    /// from EquipmentTypeStandard.
    /// </summary>
    public class EquipmentTypeHTRTransfer : EquipmentTypeStandard, IEquipmentTypeHTRTransfer
    {
        #region Constructors

        /// -------------------------------------------------------------------
        /// <summary>
        ///   Initializes a new instance of the 
        ///   <see cref="EquipmentTypeHTRTransfer"/> class. 
        /// </summary>
        /// 
        /// <param name="project">
        ///   A <see cref="IBaseProject"/> that gives this equipment a context.
        /// </param>
        /// 
        /// <param name="type">
        ///   A <see cref="Type"/> that gives this equipment a <c>FENRATRA</c> context. 
        ///   For example this can be called specifying the <c>FENRATRA.Talnedor.Chamber</c>
        ///   type.
        /// </param>
        /// 
        /// <param name="assembly">
        ///   An <see cref="Assembly"/> that gives this equipment a <c>FENRATRA</c> 
        ///   context.
        /// </param>
        /// -------------------------------------------------------------------
        public EquipmentTypeHTRTransfer(IBaseProject project, Type type, Assembly assembly)
            : base(project, type, assembly)
        {
        }

        #endregion Constructors
        

        #region Public Properties and Indexers

        /// <summary>
        /// The name is a fixed literal that does not contain the class name "HTRTransfer". Any
        /// lookup or saved data that matches on this string must change along with it.
        /// </summary>
        public override string TypeName
        {
            get { return "TransferUnit"; }
        }

        /// -------------------------------------------------------------------
        /// <summary>
        ///   Gets a 16x16 pixel image that represents this equipment.
        /// </summary>
        /// -------------------------------------------------------------------
        public override object Image16
        {
            // The transfer unit reuses the diverge equipment icon, so it looks the same as diverge
            // equipment in lists and designers. The value is returned as object so the base type
            // does not tie callers to one image class.
            get { return Talnedor.Properties.Resources.Equipment_Diverge_16; }
        }

        /// -------------------------------------------------------------------
        /// <summary>
        ///   Gets a 32x32 pixel image that represents this equipment.
        /// </summary>
        /// -------------------------------------------------------------------
        public override object Image32
        {
            // This must stay paired with Image16, so both sizes show the same diverge icon.
            get { return Talnedor.Properties.Resources.Equipment_Diverge_32; }
        }
        #endregion Public Properties and Indexers
    }
}
