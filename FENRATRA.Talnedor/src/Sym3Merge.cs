using System;
using System.Collections.Generic;
using System.Linq;
using FENRATRA.Talnedor.Interop;

using FENRATRA.Talnedor.Equipment;

namespace FENRATRA.Talnedor {
    public class Sym3Merge {
        #region Layer Re-indexing
        ///<summary>
        ///Reindex Layers.
        ///</summary>
        ///<param name="leftProject">Left project.</param>
        ///<param name="rightProject">Right project.</param>
        public static void ReindexLayers(ISym3Project leftProject, ISym3Project rightProject) {
            // Make the layer maps
            Dictionary<uint, Layer> leftMap = MakeLayerMap(leftProject);
            Dictionary<uint, Layer> rightMap = MakeLayerMap(rightProject);

            // Assure the two projects do not have conflicting layer IDs by changing out conflicting ids
            List<uint> ids = new List<uint>(rightMap.Keys);
            foreach (uint id in ids) {
                // If the right project has a label that the left project has ...
                if (leftMap.ContainsKey(id) && id != 0) {
                    // ... and if the labels refer to two differently named labels ...
                    var leftId = (leftProject.Layers.GetByInternalId((int)id) as Layer).Id;
                    var rightId = (rightProject.Layers.GetByInternalId((int)id) as Layer).Id;

                    // Ids clash only when the same internal id refers to layers with different Id
                    // values; matching layers keep their id.
                    if (leftId.CompareTo(rightId) != 0) {
                        uint nextAvailableId = 1;

                        // ... change the right one over to an available one
                        while (true) {
                            // Searches upward from 1 for an id used by neither project. Example:
                            // with 1, 2 and 3 taken, the clashing right layer becomes 4.
                            if (!leftMap.Keys.Contains(nextAvailableId) && !rightMap.Keys.Contains(nextAvailableId)) {
                                // Rekeying the map too ensures the next clash cannot pick the same
                                // new id.
                                rightMap[nextAvailableId] = rightMap[id];
                                rightMap.Remove(id);
                                rightMap[nextAvailableId].Identifier = nextAvailableId;

                                break;
                            }

                            nextAvailableId++;
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Maps the layer ids of a project to its layers
        /// </summary>
        /// <param name="project">The project whose layers are mapped</param>
        /// <returns>The layers keyed by layer id</returns>
        private static Dictionary<uint, Layer> MakeLayerMap(ISym3Project project) {
            Dictionary<uint, Layer> theMap = new Dictionary<uint, Layer>();

            foreach (Layer layer in project.Layers) {
                // A later layer with a duplicate id replaces the earlier one in the map.
                theMap[layer.LayerId] = layer;
            }

            return theMap;
        }
        #endregion
    }
}
