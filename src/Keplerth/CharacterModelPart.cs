/*
 * Holds one body part of a character model: a parent node and four direction child nodes, each
 * with a SpriteRenderer. BindNodes must run before SetSprite or Set, since both read the direction
 * array. Set swaps the sprites by id, and SetSprite feeds textures into the renderers' materials.
 */
using System;
using Keplerth;
using UnityEngine;

namespace Keplerth
{

    [Serializable]
    public class CharacterModelPart
    {
        public GameObject parent;                                // 身体部件对应的总节点
        public GameObject[] direction = new GameObject[4];       // 朝向
        public Texture2D texture;                                // 生成的贴图
        public int Id;                                           // id
        /// <summary>
        /// Throws when parent is null, after the field has been assigned.
        /// </summary>
        public CharacterModelPart(GameObject parent)
        {
            this.parent = parent;
            if (parent == null)
            {
                throw (new ArgumentException("身体总节点未绑定"));
            }
        }
        public void BindNodes()
        {
            if (parent == null)
            {
                return;
            }
            // Takes the first four children of parent, in order, as the direction nodes; fewer
            // children makes GetChild throw.
            for (int i = 0; i < direction.Length; i++)
            {
                if (parent.transform.GetChild(i).gameObject != null)
                {
                    direction[i] = parent.transform.GetChild(i).gameObject;

                    if (direction[i] == null)
                    {
                        throw (new ArgumentException("角色模型节点" + i + "未绑定"));
                    }
                }
            }
        }

        public void SetSprite(int type, string path)  //0 原始模型 1 身体 2 头发 3 衣服
        {
            for (int i = 0; i < direction.Length; i++)
            {
                SpriteRenderer sp = direction[i].GetComponent<SpriteRenderer>();
                // Each direction loads path-1 to path-4; type 0 sets the sprite directly, while
                // other types set a material texture property chosen by type, using the generated
                // texture when no sprite is found.
                string p = path + "-" + (i + 1).ToString();
                Sprite curSprite = CustomResources.Load<Sprite>(p);
                if (type == 0)
                {
                    sp.sprite = CustomResources.Load<Sprite>(p);
                    continue;
                }
                string img = "_11";

                switch (type)
                {
                    case 1: img = "_831"; break;
                    case 2: img = "_51"; break;
                    case 3: img = "_2101"; break;
                }
                if (curSprite == null)   //用来规避错误
                {
                    sp.material.SetTexture(img, texture);//都需要自定义贴图
                }
                else
                {
                    sp.material.SetTexture(img, curSprite.texture);
                }
            }
        }

        public void Set(int id, string path)
        {
            this.Id = id;
            // An id of 0 or less hides the part and loads nothing; otherwise sprites load from
            // path/id-1 to path/id-4.
            parent.SetActive(id > 0);
            if (parent.activeSelf == false)
            {
                return;
            }
            for (int i = 0; i < direction.Length; i++)
            {
                SpriteRenderer sp = direction[i].GetComponent<SpriteRenderer>();
                string p = path + "/" + id + "-" + (i + 1);
                sp.sprite = CustomResources.Load<Sprite>(p);
            }

        }

    }
}
