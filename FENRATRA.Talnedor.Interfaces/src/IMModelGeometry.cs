using System;
using System.Collections.Generic;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// LoadFromFile expects an existing empty prototype part and returns success as a bool.
    /// </summary>
    public interface IMModelGeometry
    {
        /// <summary> Loads a file file into an existing empty model prototype part.</summary>
        /// <param name="fileName">The 3DS file name</param>
        Boolean LoadFromFile(string fileName);
        /// <summary> Explores the model part to create part prototypes ready to use or to extract some subPart(that can be ready to use)</summary>
        /// <param name="partNames">Part names</param>
        void ExploreParts(List<string> partNames);
    }
}
