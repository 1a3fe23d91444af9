using System.Collections.Generic;


namespace FENRATRA.Talnedor
{
    public interface IMyEquipmentTypeManager : IBaseManagerCollection
    {
        /// <summary>
        /// Overload for a model path alone; the other overload also takes a parent and a
        /// part-splitting flag.
        /// </summary>
        ITypeMyEquipmentFromShape NewFromShape(string modelPath);

        /// <summary>
        /// Creates the from shape.
        /// </summary>
        /// <param name="modelPath">Model path.</param>
        /// <param name="parent">Parent.</param>
        /// <returns></returns>
        ITypeMyEquipmentFromShape NewFromShape(string modelPath = null, ITypeMyEquipment parent = null, bool splitParts = false);

        /// <summary>
        /// Creates new type from
        /// </summary>
        /// <param name="basedOnEquipmentTypeName"></param>
        /// <param name="parent"></param>
        /// <returns></returns>
        ITypeMyEquipmentFromType NewFromStandardType(string basedOnEquipmentTypeName, ITypeMyEquipment parent = null);
        ITypeMyEquipmentFromType NewFromStandardType(IEquipmentTypeStandard standardType, ITypeMyEquipment parent = null);
        ITypeMyEquipmentFromType NewFromStandardType(IEquipmentTypePhysics physicsType, ITypeMyEquipment parent = null);

        ITypeMyEquipmentFromType NewFromPhysicsType(IEquipmentTypePhysics physicsType, ITypeMyEquipment parent = null);

        /// <summary>
        /// Imports the instances from a file
        /// </summary>
        /// <param name="sourceFile"></param>
        /// <param name="names"></param>
        int Import(string sourceFile, List<string> names);

        string GetMyEquipmentProjectFile();
        /// <summary>
        /// The callback reports progress while equipment is loaded from the project file.
        /// </summary>
        void SetMyEquipmentFromProjectFile(string file, MyEquipmentProgressUpdateCallback progressCallback);

        bool HasInstance(string myEquipmentName);

        /// <summary>
        /// Names of the equipment types that already exist, observable so bound lists refresh.
        /// </summary>
        System.Collections.ObjectModel.ObservableCollection<string> ExistedEquipmentTypes { get; }
    }
}
