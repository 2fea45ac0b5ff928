/*
 * Shows a sprite character built from four directional body and hair renderers, with only one
 * direction visible at a time. Start marks element 0 of each array as shown. SetBodyModel,
 * SetHairModel and SetAsMonster load sprites from configured paths. CalcuPosAndFace chooses the
 * direction toward a target, hides the previous pair and shows the new one. The arrays need four
 * entries each, in the order right, down, left and up.
 */
using DataBase;
using UnityEngine;

namespace Keplerth
{
	public class ModelMake : MonoBehaviour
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
        public string animationName = "_Down";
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
				// Element 0 loads suffix 2, the same as element 2. For example, with path p and
				// model 5, elements 0 and 2 load p5-2, element 1 loads p5-1 and element 3 loads
				// p5-3.
				string curSpritePath = path + modelIndex + "-" + curIndex;
				modelSprite.sprite = CustomResources.Load<Sprite>(curSpritePath);
            }
        }
        public void SetHairModel(bool isShowhair, int modelIndex = 1)
        {
            if (isShowhair)
            {
                // This loop writes hair sprites into the hair renderers and bounds itself by
                // hair.Length.
                for (int i = 0; i < hair.Length; i++)
                {
                    SpriteRenderer modelSprite = hair[i].GetComponent<SpriteRenderer>();
                    int curIndex = i;
                    if (i == 0)
                    {
                        curIndex = 2;
                    }
                    // The hair uses the same suffix mapping as the body. Hiding the hair disables
                    // hairNode, and nothing in this method re-enables it.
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
            // Random.Range with ints excludes the upper bound, so every configured body id can be
            // picked. An empty list fails on indexing.
            int curBodyId = bodys[Random.Range(0, bodys.Length)];
            SetBodyModel(curBodyId, CharacterCreator.GetBodyTexturePath(type, curBodyId));
        }
        //动物暂用
        public void SetAsAnimal(int modelId)
        {
            SetAsMonster(modelId);
        }

        public void CalcuPosAndFace(float targetX, float targetY)
        {
            // The target is placed at a z of -2 before the direction is taken from the current
            // position.
            this.targetPos = new Vector3(targetX, targetY, -2f);
            Vector3 dir = targetPos - this.transform.position;

            lastShowBody.SetActive(false);
            lastShowHair.SetActive(false);
            // A horizontal direction wins only when |x| is strictly greater than |y|. Up needs y >
            // 0 with |y| strictly greater than |x|. Everything else faces down. For example, an
            // offset of (3, -1) faces right with index 0, while (1, 1) and (0, 0) face down with
            // index 1.
            if (dir.x > 0 && Mathf.Abs(dir.x) > Mathf.Abs(dir.y))
            {
                //向右运动
                animationName = "_Right";
                lastShowBody = body[0];
                lastShowHair = hair[0];
                faceIndex = 0;
            }
            else if (dir.x < 0 && Mathf.Abs(dir.x) > Mathf.Abs(dir.y))
            {
                //向左运动
                animationName = "_Left";
                lastShowBody = body[2];
                lastShowHair = hair[2];
                faceIndex = 2;
            }
            else if (dir.y > 0 && Mathf.Abs(dir.x) < Mathf.Abs(dir.y))
            {
                //向上运动
                animationName = "_Up";
                lastShowBody = body[3];
                lastShowHair = hair[3];
                faceIndex = 3;
            }
            else
            {
                //向下运动
                animationName = "_Down";
                lastShowBody = body[1];
                lastShowHair = hair[1];
                faceIndex = 1;
            }
            // The previous pair was hidden first, so only the chosen direction stays visible.
            lastShowBody.SetActive(true);
            lastShowHair.SetActive(true);
        }
    }
}
