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
            using (FileStream fs = new FileStream(modelPath, FileMode.Open))
            {
                using (StreamReader reader = new StreamReader(fs))
                {
                    while (reader.Peek() >= 0)
                    {
                        string line = reader.ReadLine();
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
    }
}
