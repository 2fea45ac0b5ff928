/*
 * Wraps Unity's Resources loading so that subscribed workshop mods can supply some assets instead.
 * For audio clips, sprites and textures, each subscribed mod is asked for the path first, and the
 * first non-null result is returned. Sprites and textures can also come from a prefab at that
 * path, taken from its SpriteRenderer, before the plain Resources lookup. Other types and the
 * LoadAll overloads go straight to Resources.
 */
using Keplerth;
using Mirror;
using UnityEngine;

namespace Keplerth
{
    public class CustomResources
    {
        /// <summary>
        /// 加载指定Resources下的资源
        /// </summary>
        /// <param name="path">唯一路径</param>
        /// <returns></returns>
        public static Object Load(string path) {
            return Resources.Load(path);
        }

        /// <summary>
        /// 加载指定Resources下的资源（含订阅MOD的）
        /// </summary>
        /// <param name="path">唯一路径</param>
        /// <param name="systemTypeInstance"></param>
        /// <returns></returns>
        public static Object Load(string path, System.Type systemTypeInstance) {
            if(systemTypeInstance == typeof(AudioClip)) {
                // Mods are asked in the enumeration order of Workshop.SubscripteMods, and the
                // first clip found is returned.
                foreach(var mod in Workshop.SubscripteMods) {
                    var audioClip = mod.Value.GetAudioClip(path);
                    if(audioClip != null)
                        return audioClip;
                }
            }
            return Resources.Load(path, systemTypeInstance);
        }

        /// <summary>
        /// 加载指定Resources下的资源（含订阅MOD的）
        /// </summary>
        /// <typeparam name="T">类型</typeparam>
        /// <param name="path">唯一路径</param>
        /// <returns></returns>
        public static T Load<T>(string path) where T : Object {
            if(typeof(T) == typeof(Sprite) || typeof(T) == typeof(Texture2D) || typeof(T) == typeof(Texture)) {
                foreach(var mod in Workshop.SubscripteMods) {
                    object spriteTrex = null;
                    if(typeof(T) == typeof(Sprite)) { 
                        spriteTrex = mod.Value.GetSprite(path);
                    } else {
                        // Texture and Texture2D requests both use the mod's Texture2D lookup.
                        spriteTrex = mod.Value.GetTexture2D(path);
                    }
                    if(spriteTrex != null)
                        return (T)spriteTrex;
                }

                // A prefab stored under this path is used before a plain sprite or texture asset
                // with the same path.
                GameObject charGo = Resources.Load<GameObject>(path);  //通过路径查找预制体
                if(charGo != null) { //如果找到根据类型返回精灵图或Texture2D
                    if(typeof(T) == typeof(Sprite)) {
                        return  (T)(object)charGo.GetComponent<SpriteRenderer>().sprite; 
                    } else if(typeof(T) == typeof(Texture2D)) {
                        return (T)(object)charGo.GetComponent<SpriteRenderer>().sprite.texture;
                    } else if(typeof(T) == typeof(Texture)) {
                        // Texture requests get the prefab sprite's texture, just as Texture2D
                        // requests do.
                        return (T)(object)charGo.GetComponent<SpriteRenderer>().sprite.texture;
                    }
                }
            }
            return Resources.Load<T>(path);
        }

        /// <summary>
        /// 将Sprite转换为Texture2D
        /// </summary>
        /// <param name="sprite"></param>
        /// <returns></returns>
        public static Texture2D Sprite2Texture2D(Sprite sprite) {
            // The new texture takes the sprite's size, which for a sprite cut from an atlas is
            // smaller than the atlas itself.
            Texture2D tex = new Texture2D((int)sprite.rect.width, (int)sprite.rect.height);
            // GetPixels needs a readable texture, so a sprite whose texture is not readable yields
            // null.
            if(sprite.texture.isReadable) {
                // Copies only the sprite's region of its source texture, for example a 32x32 block
                // at (64, 0) in an atlas.
                Color[] pixels = sprite.texture.GetPixels((int)sprite.textureRect.x, (int)sprite.textureRect.y, (int)sprite.textureRect.width, (int)sprite.textureRect.height);
                tex.SetPixels(pixels);
                // Apply uploads the set pixels to the GPU so the texture can be drawn.
                tex.Apply();
            } else {
                return null;
            }
            return tex;
        }

        public static UnityEngine.Object[] LoadAll(string path) {
            return Resources.LoadAll(path);
        }

        /// <summary>
        /// Returns every asset of the given type under the path.
        /// </summary>
        public static UnityEngine.Object[] LoadAll(string path, System.Type systemTypeInstance) {
            return Resources.LoadAll(path, systemTypeInstance);
        }

        public static T[] LoadAll<T>(string path) where T : UnityEngine.Object {
            return Resources.LoadAll<T>(path);
        }

    }
}
