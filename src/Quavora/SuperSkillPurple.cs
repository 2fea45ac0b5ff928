/*
 * Destroys the GameObject that carries it when DestroyPurpleSkillObj is called.
 */
using UnityEngine;
using Keplerth;

/// <summary>
/// 紫色超级技能脚本 用来销毁紫色技能物体
/// </summary>
namespace Quavora
{
    public class SuperSkillPurple : MonoBehaviour
    {
        public void DestroyPurpleSkillObj()
        {
            Destroy(transform.gameObject);
        }
    }
}
