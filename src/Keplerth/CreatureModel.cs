/*
 * Adds no members to ModelManager; Animal.Reset fetches this component to call SetAsAnimal.
 */
using DataBase;
using UnityEngine;

namespace Keplerth
{
    public class CreatureModel : ModelManager
    {
    }
}
