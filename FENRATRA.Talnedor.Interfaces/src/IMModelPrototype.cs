namespace FENRATRA.Talnedor
{
    /// <summary>
    /// CreateModelInstance takes a parent instance to nest the new instance under. Parts are
    /// addressed by int index, while GetNumModelParts returns a uint.
    /// </summary>
    public interface IMModelPrototype
    {
        /// <summary> Creates a model instance.</summary>
        /// <param name="name">Name</param>
        /// <param name="parent">Parent</param>
        /// <returns></returns>
        IMModelInstance CreateModelInstance(string name, IMModelInstance parent);
        /// <summary> Creates a model part.</summary>
        /// <param name="partName">Part name</param>
        /// <returns></returns>
        IMModelPartPrototype CreateModelPart(string partName);
        /// <summary> Gets the number of model parts.</summary>
        /// <returns></returns>
        uint GetNumModelParts();
        /// <summary> Gets the model part prototype.</summary>
        /// <param name="idx">The index of the part.</param>
        /// <returns></returns>
        IMModelPartPrototype GetModelPartPrototype(int idx);
        /// <summary> Deletes the model part.</summary>
        /// <param name="partIdx">The index of the part to delete</param>
        void DeleteModelPart(int partIdx);
        /// <summary> Destroys the model.</summary>
        void Destroy();
        /// <summary> Sets the rendering hint. i.e: RENDERING_HINT_LABEL_IN_SMALL</summary>
        /// <param name="p">The rendering hint</param>
        void SetRenderingHint(int p);
    }
}
