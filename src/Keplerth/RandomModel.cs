/*
 * At startup, loads a texture from the "Body/" resource path and builds a centre-pivoted sprite
 * from it, using the texture rect of this object's Image sprite.
 */
using DataBase;
using UnityEngine;

namespace Keplerth
{
    [System.Obsolete("")]
    public class RandomModel:MonoBehaviour
    {
        ConfigModel modelData;
        public GameObject selectImage;
        public GameObject icon;
        Sprite modelSpr;

        void Start()
        {
            Sprite firstSprite = GetComponent<UnityEngine.UI.Image>().sprite;
            Texture2D _tex = (Texture2D)CustomResources.Load("Body/");
            modelSpr = Sprite.Create(_tex, firstSprite.textureRect, new Vector2(0.5f, 0.5f));
        }
    }
}
