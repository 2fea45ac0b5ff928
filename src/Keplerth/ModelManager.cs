/*
 * Shows a sprite character built from four directional body and hair renderers, and keeps one
 * direction pair visible. Start marks element 0 as shown. SetBodyModel, SetHairModel and
 * SetAsMonster fill the renderers from configured paths. CalcuPosAndFace chooses the facing toward
 * a target and swaps the visible pair. body and hair each need four entries, in the order right,
 * down, left and up, and animationDirection holds the matching suffix.
 */
using DataBase;
using UnityEngine;

namespace Keplerth
{
	public class ModelManager : MonoBehaviour
    {
        public GameObject[] body;
        public GameObject[] hair;
        public GameObject bodyNode;
        public GameObject hairNode;
        public GameObject hand;
        public GameObject[] weapon;
        public GameObject selectImage;
        public GameObject lastShowBody;
        public GameObject lastShowHair;
        public Vector3 targetPos;
        public int faceIndex;
        public float speed = 0.001f;
        public float maxModelCount = 10;
        public string animationDirection = "_Down";
        void Start()
        {
            targetPos = this.transform.position;
            lastShowBody = body[0];
            lastShowHair = hair[0];
		}

        void Update()
        {
        }

        //设置模型

        public void SetBodyModel(int modelIndex, string path)
        {
            for (int i = 0; i < body.Length; i++)
            {
                SpriteRenderer modelSprite = body[i].GetComponent<SpriteRenderer>();
                int curIndex = i;
                if (i == 0)
                {
                    curIndex = 2;
                }
				// Unlike the path in SetBodyModel's name scheme that adds modelIndex, only path
				// and index are joined here. For example, path p gives p-2 for elements 0 and 2,
				// p-1 for element 1 and p-3 for element 3.
				string curSpritePath =  path + "-" + curIndex;
				modelSprite.sprite = CustomResources.Load<Sprite>(curSpritePath);
            }
        }
        public void SetHairModel(bool isShowhair, int modelIndex = 1)
        {
            if (isShowhair)
            {
                // Hair sprites are written into the hair renderers, and the loop is bounded by
                // hair.Length.
                for (int i = 0; i < hair.Length; i++)
                {
                    SpriteRenderer modelSprite = hair[i].GetComponent<SpriteRenderer>();
                    int curIndex = i;
                    if (i == 0)
                    {
                        curIndex = 2;
                    }
                    // The hair follows the same suffix mapping. Once hidden, hairNode stays
                    // disabled because this method never re-enables it.
                    string curSpritePath = DataBase.ConfigHairTextureInfo.getHairTexturePath(modelIndex) + "-" + curIndex;
                    modelSprite.sprite = CustomResources.Load<Sprite>(curSpritePath);
                }
            }
            else
            {
                hairNode.SetActive(false);
            }
        }

        public void SetAsMonster(int modelId)
        {
            //获取配置的所有可能性，随机取一个
            int[] bodys = ConfigModel.getBodyId(modelId);
            int type = ConfigModel.getType(modelId);
            // The int Random.Range excludes its upper bound, so any listed body id may be chosen.
            // An empty list throws on indexing.
            int curBodyId = bodys[Random.Range(0, bodys.Length)];
            // curBodyId is passed as modelIndex, but SetBodyModel here builds names from the path
            // alone.
            SetBodyModel(curBodyId, CharacterCreator.GetBodyTexturePath(type, curBodyId));
        }
        //动物暂用
        public void SetAsAnimal(int modelId)
        {
            SetAsMonster(modelId);
        }

        public void CalcuPosAndFace(float targetX, float targetY)
        {
            // The target's z is fixed at -2, so the z difference never affects the facing.
            this.targetPos = new Vector3(targetX, targetY, -2f);
            Vector3 dir = targetPos - this.transform.position;

            lastShowBody.SetActive(false);
            lastShowHair.SetActive(false);
            // A strict comparison decides each case. For example, (3, -1) faces right with index
            // 0, (-1, 4) faces up with index 3, and a tie such as (2, 2) or a zero offset falls
            // through to down with index 1.
            if (dir.x > 0 && Mathf.Abs(dir.x) > Mathf.Abs(dir.y))
            {
                //向右运动
                animationDirection = "_Right";
                lastShowBody = body[0];
                lastShowHair = hair[0];
                faceIndex = 0;
            }
            else if (dir.x < 0 && Mathf.Abs(dir.x) > Mathf.Abs(dir.y))
            {
                //向左运动
                animationDirection = "_Left";
                lastShowBody = body[2];
                lastShowHair = hair[2];
                faceIndex = 2;
            }
            else if (dir.y > 0 && Mathf.Abs(dir.x) < Mathf.Abs(dir.y))
            {
                //向上运动
                animationDirection = "_Up";
                lastShowBody = body[3];
                lastShowHair = hair[3];
                faceIndex = 3;
            }
            else
            {
                //向下运动
                animationDirection = "_Down";
                lastShowBody = body[1];
                lastShowHair = hair[1];
                faceIndex = 1;
            }
            // The old pair was hidden above, so exactly one direction pair is left active.
            lastShowBody.SetActive(true);
            lastShowHair.SetActive(true);
        }
    }
}
