/*
 * Pools sprite copies of a character. ShowCanying takes an object from the pool, or instantiates
 * ModelPrefab under CanyingNode when the pool is empty. It copies the master's current body sprite
 * and three material textures onto the copy and places it at the master's position. It then starts
 * a coroutine that, 1.2 seconds later, deactivates the object and returns it to CanyingList for
 * reuse.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Keplerth
{
    public class CanyingManager : MonoBehaviour
    {
        /// <summary>
        /// Stack of inactive objects ready for reuse: GetCanying pops from the end and
        /// FreeCanyingObj pushes onto the end.
        /// </summary>
        public ArrayList CanyingList = new ArrayList();
        public GameObject ModelPrefab;
        public GameObject CanyingNode;
        private SpriteRenderer CanyingSpr;
        public Texture2D ahTexture;
        public float curTime;
        public float TimeInterval = 0.15f;
        private Vector3 canyingPos = Vector3.zero;
        void Start()
        {

        }

        /// <summary>
        /// Coroutine started by ShowCanying; the copy stays visible for delayTime seconds and is
        /// then handed back to the pool.
        /// </summary>
        public IEnumerator Free(GameObject obj)
        {
            float delayTime = 1.2f;

            yield return new WaitForSeconds(delayTime);

            FreeCanyingObj(obj);

        }

        //获取残影对象
        public void ShowCanying(GameObject master)
        {
            GameObject canying = GetCanying();
            Character c = master.GetComponent<Character>();
            // The shared CanyingSpr field is reassigned on every call, and the prefab must have a
            // child named Body that carries a SpriteRenderer.
            CanyingSpr = canying.transform.Find("Body").GetComponent<SpriteRenderer>();
            int FaceIndex = c.CharacterModel.FaceIndex;
            // Part 0 of the master's model, in its current facing direction, supplies the sprite
            // and the textures.
            SpriteRenderer masterSpr = c.CharacterModel.parts[0].direction[FaceIndex].GetComponent<SpriteRenderer>();
            CanyingSpr.sprite = masterSpr.sprite;
            // Human models pass their own textures under these three property names; any other
            // model gets ahTexture in all three slots.
            if (c.IsHumanModel == 1)
            {
                CanyingSpr.material.SetTexture("_831", masterSpr.material.GetTexture("_831"));
                CanyingSpr.material.SetTexture("_51", masterSpr.material.GetTexture("_51"));
                CanyingSpr.material.SetTexture("_2101", masterSpr.material.GetTexture("_2101"));
            }
            else
            {
                CanyingSpr.material.SetTexture("_831", ahTexture);
                CanyingSpr.material.SetTexture("_51", ahTexture);
                CanyingSpr.material.SetTexture("_2101", ahTexture);
            }
            canyingPos = master.transform.position;
            // Only z is shifted, by 0.0001, so the copy shares the master's x and y but is not
            // drawn at exactly the same depth.
            canyingPos.z = master.transform.position.z + 0.0001f;
            canying.transform.position = canyingPos;
            canying.SetActive(true);
            StartCoroutine(Free(canying));

        }

        public GameObject GetCanying()
        {
            GameObject obj = null;
            if (CanyingList.Count > 0)
            {
                obj = (GameObject)CanyingList[CanyingList.Count - 1];
                CanyingList.RemoveAt(CanyingList.Count - 1);
            }
            else
            {
                // With the pool empty a new instance is created, so the pool grows to the largest
                // number of copies visible at the same time.
                obj = GameObject.Instantiate(ModelPrefab);
                obj.transform.SetParent(CanyingNode.transform);
            }
            return obj;
        }

        // 销毁残影对象
        public void FreeCanyingObj(GameObject obj)
        {
            // Resets the local position before deactivating, so a reused object starts from its
            // parent's origin until ShowCanying moves it.
            obj.transform.localPosition = Vector3.zero;
            obj.SetActive(false);
            CanyingList.Add(obj);
        }

    }
}
