using System.ComponentModel;
using FENRATRA.Talnedor;
using System.Collections.ObjectModel;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// IUser model enables specialized equipment types to have a custom model. this is used to
    /// replace the default box model.
    /// </summary>
    public interface IUserModel : IBaseObject
    {
        /// <summary>
        /// Gets or sets the Description
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// Gets/Sets the X-offset of the Model
        /// </summary>
        double XOffset { get; set; }

        /// <summary>
        /// Gets/Sets the Y-offset of the Model
        /// </summary>
        double YOffset { get; set; }

        /// <summary>
        /// Gets/Sets the Z-offset of the Model
        /// </summary>
        double ZOffset { get; set; }

        /// <summary>
        /// Gets/Sets the Direction-offset of the Model
        /// </summary>
        double Direction { get; set; }


        /// <summary>
        /// Gets/Sets the Tilt-offset of the Model
        /// </summary>
        double Tilt { get; set; }


        /// <summary>
        /// Gets/Sets the Roll-offset of the Model
        /// </summary>
        double Roll { get; set; }


        /// <summary>
        /// Gets/Sets the X ScalingFactor of the Model
        /// </summary>
        double ScaleX { get; set; }


        /// <summary>
        /// Gets/Sets the Y ScalingFactor of the Model
        /// </summary>
        double ScaleY { get; set; }


        /// <summary>
        /// Gets/Sets the Z ScalingFactor of the Model
        /// </summary>
        double ScaleZ { get; set; }

        /// <summary>
        /// Gets/Sets the model filen ame
        /// </summary>
        string ModelFile { get; set; }

        /// <summary>
        /// Gets or sets the extension of the model file
        /// </summary>
        string ModelExtension { get; set; }

        /// <summary>
        /// Texture file name and extension are stored separately, the same way as ModelFile and
        /// ModelExtension.
        /// </summary>
        string TextureFile { get; set; }

        string TextureExtension { get; set; }

        /// <summary>
        /// Gets/Sets child model parts for MC module scene graph
        /// </summary>
        ObservableCollection<IModelPart> ModelParts { get; set; }

        /// <summary>
        /// load user shape file for mc 3D
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="splitParts"></param>
        void SetModelFromFile(string filename, bool splitParts);

        /// <summary>
        /// Loads a texture for the user model, the texture counterpart of SetModelFromFile.
        /// </summary>
        void SetTextureFromFile(string filename);

        /// <summary>
        /// Notify 3D to update user model
        /// </summary>
        void UpdateUserModel(string typeName);

        /// <summary>
        /// Notify 3D to remove user model and restore default
        /// </summary>
        void RemoveUserModel();
    }
}
