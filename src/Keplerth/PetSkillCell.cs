/*
 * One skill icon in a pet's skill list: SetSkill stores the id and loads its sprite, and hovering
 * shows the shared item tooltip with that skill's info until the mouse leaves.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Keplerth
{
    public class PetSkillCell : MonoBehaviour
    {
        public Image SkillIcon;
        public int SkillId;
        /// <summary>
        /// Static, so every cell shares it: the skill the tooltip last showed, used to skip
        /// reloading while the same skill stays hovered.
        /// </summary>
        private static int showSkillId = 0;

        public void SetSkill(int skillId)
        {
            SkillId = skillId;
            var dataItem = CustomResources.Load<Sprite>(DataBase.ConfigCreatureSkill.getImage(skillId));
            SkillIcon.sprite = dataItem;
        }

        private void OnMouseOver()
        {
            // Refresh when the hovered skill differs or the tooltip was hidden, for example by
            // another cell's OnMouseExit.
            if (SkillId != showSkillId || !Config.GlobalDataMgr.itemShortInfo.activeSelf)
            {
                showSkillId = SkillId;
                Config.GlobalDataMgr.itemShortInfo.GetComponent<SelectItem>().ShowSkillInfo(SkillId);
            }
        }
        private void OnMouseExit()
        {
            Config.GlobalDataMgr.itemShortInfo.SetActive(false);
        }
    }
}
