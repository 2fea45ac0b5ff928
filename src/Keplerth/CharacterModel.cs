/*
 * Builds and drives a character's four-direction sprite model. Start fills and checks the part
 * list (body, hair, hat and armour for humanoids, one part otherwise) and finds the hand.
 * Appearance setters record ids on their parts but draw every layer through parts[0]. Facing is
 * held in FaceIndex (0 down, 1 left, 2 up, 3 right), which Face(int) switches by toggling the
 * body's direction nodes. Angle_360 gives the signed aim angle used to rotate hands, and
 * SetHandWeapon, SetHoldItem and the food methods fill and toggle the per-direction hand objects.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Quavora;

namespace Keplerth
{
    public class CharacterModel : MonoBehaviour
    {
        public GameObject ModelNode;
        public CharacterModelPart[] parts;
        public CharacterModelPart shadow;
        /// <summary>
        /// Index into directionNames and into every per-direction array; values outside 0 to 3 make
        /// those lookups throw.
        /// </summary>
        public int FaceIndex;
        public int CurFaceIndex;
        public bool Humanity = true; //是不是人形
        public GameObject inSelectedImage; //point物体高亮

        public Transform hand;
        public GameObject[] HandNode;
        public GameObject[] HandWeapon;
        public GameObject[] HandTorch;    //火把
        public GameObject HandTorchLight; //火把的光源
        public GameObject HandTorchColor; //火把颜色
        public GameObject FoodOnHand1;    //食物贴图
        public GameObject FoodOnHand2;    //食物贴图
        public GameObject FoodOnHand3;    //食物贴图
        public GameObject FoodOnHand4;    //食物贴图
        public GameObject BodyEffect;     //角色身上的特效冲击容器（用于爆炸等局部显示效果）
        /// <summary>
        /// Suffixes indexed by FaceIndex; the order matches the down, left, up and right branches
        /// in MouthPos and Face.
        /// </summary>
        public static string[] directionNames = { "_Down", "_Left", "_Up", "_Right" };
        Color oldColor;  //原本颜色
        Color HighLightColor = new Color(0.15f, 0.15f, 0.15f, 0f); //高亮色
        //玩家武器和角色的attackPoint的初始坐标
        List<Vector3> defaultWeaponHandPos = new List<Vector3>
        { new Vector3(0, 0, 0f)
        , new Vector3(-0.1f, 0, 0f)
        , new Vector3(0, 0, 0f)
        , new Vector3(0.1f, 0, 0) };

        public string directionName
        {
            get { return directionNames[FaceIndex]; }
        }

        void Start()
        {
            // A humanoid needs four parts in the order body, hair, hat, armour; any other model
            // has just the body.
            int bodycount = Humanity ? 4 : 1;
            // With no parts assigned, they are built from the first bodycount children in child
            // order, so the object needs at least that many children.
            if (parts == null || parts.Length == 0)
            {
                parts = new CharacterModelPart[bodycount];
                for (int i = 0; i < parts.Length; i++)
                {
                    parts[i] = new CharacterModelPart(transform.GetChild(i).gameObject);
                }
            }
            // Catches an inspector-assigned array of the wrong length.
            if (parts == null || parts.Length != bodycount)
                throw new ArgumentException("绑定部位错误，请按身体，头发，帽子，护甲绑定");
            foreach (var item in parts)
            {
                item.BindNodes();
            }
            if (hand == null)
                hand = transform.Find("handPos");
            if (hand == null)
                throw new ArgumentException("角色手未绑定");

            // Food holders start hidden until ShowHandItem is called.
            HiddenHandItem();
        }

        /// <summary>
        /// World position of mouth
        /// </summary>
        public Vector3 MouthPos()
        {
            // Works from the body sprite currently shown. For a 0.7-high sprite facing down: y =
            // node y + 0.1 - 0.35, i.e. 0.25 below the node, with x unchanged.
            var node = parts[0].direction[FaceIndex];
            var sp = node.GetComponent<SpriteRenderer>().sprite;
            float x = node.transform.position.x; //x轴不偏移
            //y轴向上偏移
            float y = node.transform.position.y + sp.bounds.size.y / 7f;
            if (FaceIndex == 0)//下
                y -= sp.bounds.size.y / 2f;
            else if (FaceIndex == 1)//左
                x -= sp.bounds.size.x / 2f;
            else if (FaceIndex == 2)//上
                y += sp.bounds.size.y / 2f;
            else//右 3
                x += sp.bounds.size.x / 2f;
            return new Vector3(x, y, 0f);
        }

        /// <summary>
        /// Width of face left
        /// </summary>
        public float LeftFaceWidth()
        {
            // Always measures the left-facing body sprite (index 1), whatever the current facing.
            return parts[0].direction[1].GetComponent<SpriteRenderer>().sprite.bounds.size.x;
        }

        public void SetBody(int id, string path)
        {
            parts[0].Id = id;
            parts[0].SetSprite(0, path);
        }

        public void SetShadow(int id, string path)
        {
            shadow.Set(id, path);
        }

        public void SetHair(int id)
        {
            // Non-humanoid models have only parts[0], so the hair, hat and armour setters return
            // before touching parts[1..3].
            if (!Humanity) return;
            parts[1].Id = id;
            string path = "";
            // Id 0 skips the config lookup and passes an empty path to slot 1.
            if (id != 0)
            {
                path = DataBase.ConfigHairTextureInfo.getHairTexturePath(id);
            }
            // The id is stored on its own part, but the sprite goes to layer 1 of parts[0]; the
            // hat and armour setters below follow the same pattern with layers 2 and 3.
            parts[0].SetSprite(1, path);
        }

        public void SetHat(int id)
        {
            if (!Humanity) return;
            parts[2].Id = id;
            // The full sprite path is the texture directory joined directly to the texture name
            // from the armour config.
            string path = DataBase.ConfigArmour.getHatTexturePath(id) + DataBase.ConfigArmour.getHatTextureName(id);
            parts[0].SetSprite(2, path);
        }

        public void SetArmour(int id)
        {
            if (!Humanity) return;
            parts[3].Id = id;
            string path = DataBase.ConfigArmour.getArmourTexturePath(id) + DataBase.ConfigArmour.getArmourTextureName(id);
            parts[0].SetSprite(3, path);
        }

        public bool IsArmourActive(int id)
        {
            // True only for humanoid models whose armour part's parent object is active.
            return Humanity && parts[3].parent.activeSelf;
        }

        public void Face(float targetX, float targetY)
        {
            var toward = new Vector3(targetX, targetY, -2f) - transform.position;
            Character charSelf = GetComponent<Character>();
            // Horizontal wins when |x| exceeds 0.6·|y|: toward (1, 1.5) faces right (1 > 0.9), and
            // toward (1, 2) faces up (1 < 1.2). Boundary ties and downward vectors fall to facing
            // down (0).
            if (toward.x > 0 && Mathf.Abs(toward.x) > 0.6f * Mathf.Abs(toward.y))//世界坐标转换为UI坐标时，角度偏转90度
                charSelf.Face(3);
            else if (toward.x < 0 && Mathf.Abs(toward.x) > 0.6f * Mathf.Abs(toward.y))
                charSelf.Face(1);
            else if (toward.y > 0 && Mathf.Abs(toward.x) < 0.6f * Mathf.Abs(toward.y))
                charSelf.Face(2);
            else
                charSelf.Face(0);//超出任何范围都朝前

            //渲染顺序
            CurFaceIndex = FaceIndex;
        }

        //检测从from_指向to_，1向量由前（0度）逆时针移动到from_指向to_共旋转角度
        public static float Angle_360(Vector3 from_, Vector3 to_)
        {
            // Measured from the up vector (0,1): the sign of the cross product's z picks the side.
            // A target straight left gives cross z = 1 and +90, straight right gives -90, and
            // straight down gives a zero cross and -180.
            float fromX = to_.x - from_.x;
            float fromY = to_.y - from_.y;
            Vector3 v1 = new Vector3(0, 1, 0);
            Vector3 v2 = new Vector3(fromX, fromY, 0);
            var cro = Vector3.Cross(v1, v2);//碰撞位置对玩家的朝向。玩家坐标-》玩家朝向碰撞位置
            if (cro.z > 0)
            {
                return Vector3.Angle(v1, v2);
            }
            return -Vector3.Angle(v1, v2);
        }

        public void FaceAttack(Vector3 target)
        {
            Quaternion qua = Quaternion.Euler(hand.transform.rotation.x, hand.transform.rotation.y, CharacterModel.Angle_360(hand.transform.position, target));
            int weaponType = transform.gameObject.GetComponent<Character>().Weapon.Type;
            // During an attack, hand aim and facing are frozen unless the weapon type is 8 or 9.
            if (!transform.gameObject.GetComponent<Character>().IsAttacking() || weaponType == 8 || weaponType == 9)
            {
                hand.transform.localRotation = qua;
                Face(target.x, target.y);
            }
        }

        public void Face(int direction)
        {
            // Hides the previous direction node before showing the new one, so only one body
            // sprite is visible at a time.
            parts[0].direction[FaceIndex].SetActive(false);
            FaceIndex = direction;
            parts[0].direction[FaceIndex].SetActive(true);
        }

        public void ShowBed(int placementId)
        {
        }

        public void SetHandWeapon(int weaponId)
        {
            string path = DataBase.ConfigWeapon.getTexture(weaponId);
            // A weapon id of 0 or a config texture of "0" takes the else branch and hides every
            // hand weapon.
            if (weaponId != 0 && path != "0")
            {
                for (int i = 0; i < HandWeapon.Length; i++)
                {
                    HandWeapon[i].GetComponent<SpriteRenderer>().sprite = CustomResources.Load<Sprite>(path);
                    // Each index starts from its default offset; the bow and crossbow branches
                    // below replace it. The offsets list has four entries, so HandWeapon may have
                    // at most four.
                    HandWeapon[i].transform.localPosition = defaultWeaponHandPos[i];
                    // The type check is on the weapon config, while the bow and crossbow checks
                    // below use the item config type.
                    if (DataBase.ConfigWeapon.getType(weaponId) == 2 && weaponId != 1106 && weaponId != 1111)//连枷位置特殊处理，1106 和 1111除外
                    {
                        switch (i)
                        {
                            case 0:
                                HandWeapon[i].transform.localRotation = Quaternion.Euler(0, 0, 188);
                                break;
                            case 1:
                                HandWeapon[i].transform.localRotation = Quaternion.Euler(0, 0, 135);
                                break;
                            case 2:
                                HandWeapon[i].transform.localRotation = Quaternion.Euler(0, 0, 6);
                                break;
                            case 3:
                                HandWeapon[i].transform.localRotation = Quaternion.Euler(0, 0, -135);
                                break;
                        }
                    }
                    else if (DataBase.ConfigItem.getItemType(weaponId) == 60)//弓
                    {
                        switch (i)
                        {
                            case 0:
                                HandWeapon[i].transform.localPosition = new Vector3(0.13f, -0.1f, 0);
                                HandWeapon[i].transform.localRotation = Quaternion.Euler(0, 0, 60);
                                break;
                            case 1:
                                HandWeapon[i].transform.localPosition = new Vector3(0.1f, -0.05f, 0);
                                HandWeapon[i].transform.localRotation = Quaternion.Euler(0, 0, 75);
                                break;
                            case 2:
                                HandWeapon[i].transform.localPosition = new Vector3(-0.13f, -0.03f, 0);
                                HandWeapon[i].transform.localRotation = Quaternion.Euler(0, 0, -60);
                                break;
                            case 3:
                                HandWeapon[i].transform.localPosition = new Vector3(-0.12f, -0.05f, 0);
                                HandWeapon[i].transform.localRotation = Quaternion.Euler(0, 0, -75);
                                break;
                        }
                    }
                    else if (DataBase.ConfigItem.getItemType(weaponId) == 201)//弩
                    {
                        switch (i)
                        {
                            case 0:
                                HandWeapon[i].transform.localPosition = new Vector3(0.28f, -0.26f, 0);
                                HandWeapon[i].transform.localRotation = Quaternion.Euler(0, 0, 50);
                                break;
                            case 1:
                                HandWeapon[i].transform.localPosition = new Vector3(0.35f, -0.12f, 0);
                                HandWeapon[i].transform.localRotation = Quaternion.Euler(0, 0, 75);
                                break;
                            case 2:
                                HandWeapon[i].transform.localPosition = new Vector3(-0.29f, -0.05f, 0);
                                HandWeapon[i].transform.localRotation = Quaternion.Euler(0, 0, -50);
                                break;
                            case 3:
                                HandWeapon[i].transform.localPosition = new Vector3(-0.37f, -0.12f, 0);
                                HandWeapon[i].transform.localRotation = Quaternion.Euler(0, 0, -75);
                                break;
                        }
                    }
                    else if (i < 2)
                    {//双手持
                        HandWeapon[i].transform.localRotation = Quaternion.Euler(0, 0, 45);
                    }
                    else
                    {//单手持
                        HandWeapon[i].transform.localRotation = Quaternion.Euler(0, 0, -45);
                    }
                    HandWeapon[i].SetActive(true);
                }
            }
            else
            {
                for (int i = 0; i < HandWeapon.Length; i++)
                {
                    HandWeapon[i].SetActive(false);
                }
            }
        }

        //在角色处于一些特定状态（如：沉睡，打卡，看书）时，将角色的武器模型四个方向隐藏掉即达到目的
        public void HideWeaponHold()
        {
            for (int i = 0; i < HandWeapon.Length; i++)
            {
                HandWeapon[i].SetActive(false);
            }
        }

        //对应与HideWeaponHold（）
        public void ShowWeaponHold()
        {
            for (int i = 0; i < HandWeapon.Length; i++)
            {
                HandWeapon[i].SetActive(true);
            }
        }

        public void SetHoldItem(int id)
        {
            var charItem = GetComponent<Character>();

            // In multiplayer the local player sends the command only when the synced id differs,
            // so repeated calls with the same id send nothing; the visuals below update either
            // way.
            if (KNetworkManager.IsMultiple() && charItem.isLocalPlayer)
            {
                if (charItem.GetComponent<PlayerSync>().HandHoldItemId != id)
                {
                    charItem.GetComponent<PlayerSync>().CmdSetHoldItem(id);
                }
            }

            if (id == 3501)//火把
            {
                // The torch's color sprite comes from the light color of the placement that item
                // 3501 maps to.
                int placementID = DataBase.ConfigItem.getPlacenmentId(id);
                HandTorchColor.GetComponent<SpriteRenderer>().sprite = CustomResources.Load<Sprite>(DataBase.ConfigPlacement.getLightColor(placementID));
                for (int i = 0; i < HandTorch.Length; i++)
                {
                    HandTorch[i].SetActive(true);
                }
                HandTorchLight.SetActive(true);
                HandTorchColor.SetActive(true);
            }
            else
            {
                for (int i = 0; i < HandTorch.Length; i++)
                {
                    HandTorch[i].SetActive(false);
                    HandTorchLight.SetActive(false);
                    HandTorchColor.SetActive(false);
                }
            }
        }

        public void SetHandNodeActive(bool isActive)
        {
            if (isActive)
            {
                for (int i = 0; i < HandNode.Length; i++)
                {
                    HandNode[i].SetActive(true);
                }
            }
            else
            {
                for (int i = 0; i < HandNode.Length; i++)
                {
                    HandNode[i].SetActive(false);
                }
            }
        }

        public void LoadFoodSprite(int id = -1)
        {
            string name;
            // A positive id uses that item's drop texture; the default -1 (or any id at or below
            // 0) uses the bag item at PlayerHunger.EatFoodIndex.
            if (id > 0)
            {
                name = DataBase.ConfigItem.getDropTexture(id).ToString();

            }
            else
            {
                name = DataBase.ConfigItem.getDropTexture(Config.BagInfoScript.GetItem(PlayerHunger.EatFoodIndex).id).ToString();
            }
            Sprite sp = CustomResources.Load<Sprite>(name);
            // The same sprite goes to all four direction holders.
            FoodOnHand1.GetComponent<SpriteRenderer>().sprite = sp;
            FoodOnHand2.GetComponent<SpriteRenderer>().sprite = sp;
            FoodOnHand3.GetComponent<SpriteRenderer>().sprite = sp;
            FoodOnHand4.GetComponent<SpriteRenderer>().sprite = sp;
        }

        public void ShowHandItem()
        {
            // Each holder is null-checked, so models lacking some food objects can still call this
            // and HiddenHandItem.
            if (FoodOnHand1 != null)
            {
                FoodOnHand1.SetActive(true);
            }
            if (FoodOnHand2 != null)
            {
                FoodOnHand2.SetActive(true);
            }
            if (FoodOnHand3 != null)
            {
                FoodOnHand3.SetActive(true);
            }
            if (FoodOnHand4 != null)
            {
                FoodOnHand4.SetActive(true);
            }
        }

        public void HiddenHandItem()
        {
            if (FoodOnHand1 != null)
            {
                FoodOnHand1.SetActive(false);
            }
            if (FoodOnHand2 != null)
            {
                FoodOnHand2.SetActive(false);
            }
            if (FoodOnHand3 != null)
            {
                FoodOnHand3.SetActive(false);
            }
            if (FoodOnHand4 != null)
            {
                FoodOnHand4.SetActive(false);
            }
        }
    }
}
