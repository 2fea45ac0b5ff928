using System.Collections.Generic;
using UnityEngine;

namespace Keplerth
{
    /// <summary>
    /// Set-up of the structure editor scene (on its "Init" object): keeps the ids of the structures
    /// the editor offers, in the order of their ids.
    /// </summary>
    public class InitBuildMode : MonoBehaviour
    {
        public List<int> StructureDataList = new List<int>();

        /// <summary>
        /// Reads the list again from the loaded structures, after one was saved.
        /// </summary>
        public void SetStructureDataList()
        {
            StructureDataList.Clear();
            StructureDataList.AddRange(BuildMapInfo.dictStructure.Keys);
            StructureDataList.Sort();
        }
    }
}
