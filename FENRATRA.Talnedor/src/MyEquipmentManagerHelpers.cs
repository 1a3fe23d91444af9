using System;
using System.IO;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Reads the files a custom equipment type keeps in the project file (model, texture, macro,
    /// simulation script, preview image, icons) back into the type, and brings its model up to date.
    /// A file the project does not hold leaves the type as it is.
    /// </summary>
    internal static class MyEquipmentManagerHelpers
    {
        /// <summary>
        /// The model shown for a type made from a shape (and for its children) is made again, under its name.
        /// </summary>
        public static void UpdateUserModel(ITypeMyEquipment item)
        {
            if (item == null) return;
            IUserModel model = item as IUserModel;
            if (model != null)
            {
                model.UpdateUserModel(item.Name);
            }
            foreach (object child in item.Children)
            {
                UpdateUserModel(child as ITypeMyEquipment);
            }
        }

        public static void EndSerialization(ITypeMyEquipment item)
        {
            if (item == null) return;
            item.EndSerialization();
            foreach (object child in item.Children)
            {
                EndSerialization(child as ITypeMyEquipment);
            }
        }

        public static void LoadModel(ICompoundFile compoundFile, ITypeMyEquipmentFromShape entity, string pathName)
        {
            string file = Extract(compoundFile, pathName);
            if (file == null) return;
            entity.SetModelFromFile(file, false);
            Delete(file);
        }

        public static void LoadTexture(ICompoundFile compoundFile, ITypeMyEquipmentFromShape entity, string pathName)
        {
            string file = Extract(compoundFile, pathName);
            if (file == null) return;
            entity.SetTextureFromFile(file);
            Delete(file);
        }

        public static void LoadMacro(ICompoundFile compoundFile, ITypeMyEquipment entity, string macroFile, string pathName)
        {
            string content = ReadText(compoundFile, pathName);
            if (content == null) return;
            entity.MacroOnCreate = content;
            entity.HasMacroOnCreate = true;
        }

        public static void LoadScriptFile(ICompoundFile compoundFile, ITypeMyEquipment entity, string scriptFile, string pathName)
        {
            string content = ReadText(compoundFile, pathName);
            if (content == null) return;
            entity.SimulationScript = content;
            entity.HasSimulationScript = true;
        }

        public static void LoadPreviewImage(ICompoundFile compoundFile, ITypeMyEquipment entity, string pathName)
        {
            string file = Extract(compoundFile, pathName);
            if (file == null) return;
            entity.SetPreviewImageFromFile(file);
        }

        public static void LoadIcons(ICompoundFile compoundFile, ITypeMyEquipment entity, string pathName16, string pathName32)
        {
            string file16 = Extract(compoundFile, pathName16);
            if (file16 != null) entity.SetCustomIcon16FromFile(file16);
            string file32 = Extract(compoundFile, pathName32);
            if (file32 != null) entity.SetCustomIcon32FromFile(file32);
        }

        /// <summary>
        /// The text of a script as it was saved (the one line end written after it left out).
        /// </summary>
        private static string ReadText(ICompoundFile compoundFile, string pathName)
        {
            if (compoundFile == null || !compoundFile.FileExists(pathName)) return null;
            string content = compoundFile.GetFileContent(pathName);
            if (content.EndsWith("\r\n")) return content.Substring(0, content.Length - 2);
            if (content.EndsWith("\n")) return content.Substring(0, content.Length - 1);
            return content;
        }

        /// <summary>
        /// The file copied out to a temporary file of the same extension; null when it is not there.
        /// </summary>
        private static string Extract(ICompoundFile compoundFile, string pathName)
        {
            if (compoundFile == null || !compoundFile.FileExists(pathName)) return null;
            string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString() + System.IO.Path.GetExtension(pathName));
            compoundFile.ExtractFile(pathName, file);
            return file;
        }

        private static void Delete(string file)
        {
            try
            {
                File.Delete(file);
            }
            catch (IOException)
            {
            }
        }
    }
}
