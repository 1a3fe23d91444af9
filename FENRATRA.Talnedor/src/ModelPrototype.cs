/*
 * Builds a model prototype whose parts are named by the object lines of a text model file, and
 * keeps those parts in an ordered list. LoadModelPrototypeAndSplitParts reads the file line by
 * line and adds one part for each line that starts with "o ", using the rest of the line as the
 * part's name; it ignores all other lines. The list index is the part index used by
 * GetModelPartPrototype and DeleteModelPart, and CreateModelPart appends to the end of the list.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace FENRATRA.Talnedor
{
    public partial class ModelPrototype : IMModelPrototype
    {
        List<ModelPartPrototype> m_PartPrototypes;

        public static ModelPrototype LoadModelPrototypeAndSplitParts(string modelPath)
        {
            ModelPrototype parent = new ModelPrototype();
            using (FileStream fs = new FileStream(modelPath, FileMode.Open, FileAccess.Read))
            {
                using (StreamReader reader = new StreamReader(fs))
                {
                    while (reader.Peek() >= 0)
                    {
                        string line = reader.ReadLine();
                        // For a line "o Wheel" the part is named "Wheel"; a line holding only "o",
                        // with no space after it, does not match.
                        if (line.StartsWith("o "))
                        {
                            parent.AddModelPartPrototype(new ModelPartPrototype(line.Substring(2)));
                        }
                    }
                }
            }
            return parent;
        }

        public ModelPrototype()
        {
            m_PartPrototypes = new List<ModelPartPrototype>();
        }

        public IMModelPartPrototype GetModelPartPrototype(int idx)
        {
            // An index outside 0 to count-1 throws ArgumentOutOfRangeException from the list.
            return m_PartPrototypes[idx];
        }

        public uint GetNumModelParts()
        {
            return (uint)m_PartPrototypes.Count;
        }

        void AddModelPartPrototype(ModelPartPrototype partPrototype)
        {
            m_PartPrototypes.Add(partPrototype);
        }

        // A model read from a file names its parts; it is drawn by no scene graph.
        int m_RenderingHint;

        public IMModelPartPrototype CreateModelPart(string partName)
        {
            ModelPartPrototype part = new ModelPartPrototype(partName);
            AddModelPartPrototype(part);
            return part;
        }

        public void DeleteModelPart(int partIdx)
        {
            // Removal shifts every later part down by one, so an index taken before the call no
            // longer points at the same part.
            m_PartPrototypes.RemoveAt(partIdx);
        }

        public IMModelInstance CreateModelInstance(string name, IMModelInstance parent)
        {
            throw new InvalidOperationException("A model prototype read from a file has no scene graph to make instance '" + name + "' in");
        }

        public void SetRenderingHint(int p)
        {
            m_RenderingHint = p;
        }

        public void Destroy()
        {
            m_PartPrototypes.Clear();
        }
    }
}
