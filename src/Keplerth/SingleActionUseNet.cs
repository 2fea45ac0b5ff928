/*
 * Adds a BeginSkill method taking a target Character to SingleAction.
 */
using UnityEngine;

namespace Keplerth
{
    public class SingleActionUseNet : SingleAction
    {
        public void BeginSkill(Character target)
        {
        }
    }
}
