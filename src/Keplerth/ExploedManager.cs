/*
 * Pools explosion effect objects by a 1-based type number. GetExploed reuses the last pooled
 * object of that type, or instantiates ExploedPrefabs[type - 1] under the particle node. It then
 * activates the object and starts a coroutine that returns it two seconds later. FreeExploedObj
 * resets and hides the object, then files it back into its type's list by matching the clone name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Keplerth
{
public class ExploedManager : MonoBehaviour
{ 
    /// <summary>
    /// Each type's list works as a stack, with objects taken from and returned to its end.
    /// </summary>
    public Dictionary<int, ArrayList> exploedCache = new Dictionary<int, ArrayList>();

    public GameObject[] ExploedPrefabs;

    public IEnumerator Free(GameObject obj)
    {
        yield return new WaitForSeconds(2);
        FreeExploedObj(obj);
    }

    public GameObject GetExploed(int ExploedType)
    {
        GameObject rt = null;

        // Creating the list on first request ensures that FreeExploedObj finds the key for any
        // object made here.
        if (!exploedCache.ContainsKey(ExploedType))
        {
            exploedCache.Add(ExploedType, new ArrayList());
        }

        if (exploedCache[ExploedType].Count > 0)   //缓存池里有生子实体，从缓存池里取
        {
            ArrayList arrayList = exploedCache[ExploedType];
            rt = (GameObject)arrayList[arrayList.Count - 1];
            arrayList.RemoveAt(arrayList.Count - 1);
        }
        else   //缓存池内无生子实体，生成
        {
            if (ExploedType > ExploedPrefabs.Length)
            {
                Debug.LogError("爆炸类型缺少与之对应的爆炸物预制件");
            }
            // Type numbers start at 1, so type 1 uses ExploedPrefabs[0].
            rt = Instantiate(ExploedPrefabs[ExploedType-1]);
            rt.transform.SetParent(Config.GlobalDataMgr.ParticleNode.transform);
        }


        rt.SetActive(true);

        // The coroutine runs on this manager, so each effect handed out is scheduled to return to
        // the pool after two seconds, whoever requested it.
        StartCoroutine(Free(rt));

        return rt;
    }

    public void FreeExploedObj(GameObject obj)
    {
        obj.transform.SetParent(Config.GlobalDataMgr.ParticleNode.transform);
        obj.transform.localPosition = Vector3.zero;
        obj.SetActive(false);

        // Relies on the "(Clone)" suffix that Instantiate adds to names. Each name maps to a type
        // number, so the prefab order in ExploedPrefabs has to match these cases. Objects with
        // unknown names are destroyed instead of pooled.
        switch (obj.name)
        {
            case "Explode1X1(Clone)":
                exploedCache[1].Add(obj);
                break;
            
            case "Explode2X2(Clone)":
                exploedCache[2].Add(obj);
                break;
            
            case "Explode3X3(Clone)":
                exploedCache[3].Add(obj);
                break;

            case "Explode4X4(Clone)":
                exploedCache[4].Add(obj);
                break;
            
            case "SeldarioBomb(Clone)":
                exploedCache[5].Add(obj);
                break;
            
            case "SeldarioBulletExplode(Clone)":
                exploedCache[6].Add(obj);
                break;
            
            case "BossVAimExplode(Clone)":
                exploedCache[7].Add(obj);
                break;
            
            case "BossVPurpleExplode(Clone)":
                exploedCache[8].Add(obj);
                break;
            
            case "BossVEnergyDie(Clone)":
                exploedCache[9].Add(obj);
                break;
            
            case "MucusBulletExploed(Clone)":
                exploedCache[10].Add(obj);
                break;
            
            case "IonSkinExplode(Clone)":
                exploedCache[11].Add(obj);
                break;

            default:
                Debug.LogError("未找到与名字匹配的爆炸物类型！删除实体");
                Destroy(obj); break;
        }

    }

}
}
