/*
 * Holds a creature's Character plus an inspector-set seconds value and a flag.
 */
using Newtonsoft.Json;
using DataBase;
using UnityEngine;

namespace Keplerth
{
    public class MonsterController : MonoBehaviour
    {
        public Character character;
        public int deleteSecs = 10;

 
        public bool isInSecneRun = true;

    }
}
