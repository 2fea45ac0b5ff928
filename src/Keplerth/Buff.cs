/*
 * Models one timed or permanent stat modifier that a character carries. It is built from a buff
 * config row and one of that row's three effect slots (index 0 to 2). The constructor reads the
 * duration, the flags and the slot's value and target path. Init then resolves that dotted path by
 * reflection against a Character into the object to change (Onwer) and its property (Prop).
 * ValueChange applies FieldValue times OverlayTimes to that property and ValueChangeBack subtracts
 * it again, so Init must run before either and both should see the same OverlayTimes. Update
 * counts LeftTime down each frame and reports expiry, while Attach and Detach are hooks for the
 * derived buff kinds.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ProtoBuf;
using UnityEngine;
namespace Keplerth
{
    /// <summary>
    /// 1.Buff持续时间，具有三种属性：永久 未指定时长 定时
    /// 2.每一个Buff下能添加三个修饰器
    /// </summary>
    [ProtoContract(SkipConstructor = true)]
    [ProtoInclude(100, typeof(BuffFieldAtOnce))]
    [ProtoInclude(101, typeof(BuffFieldLastSec))]
    [ProtoInclude(102, typeof(BuffFieldOver))]
    [ProtoInclude(103, typeof(BuffFieldLastFrame))]
    public class Buff
    {
        /// <summary>
        /// A MaxTime of -1 marks a permanent buff: Update returns false for it at once and never
        /// touches LeftTime.
        /// </summary>
        [ProtoMember(1)]
        public float MaxTime;   //持续时间，保留作用上限->去除，修改OverlayTimes
        [ProtoMember(2)]
        public int Id;      //type_id 
        [ProtoMember(3)]
        public float LeftTime;  //剩余时间 (判断这一时刻Buff是否还存在中)
        [ProtoMember(4)]
        public float EffectTime; //作用时间 (对受众起作用时，持续的时间)
        [ProtoMember(5)]
        public bool Visable; //是否是状态
        [ProtoMember(6)]
        public float FieldValue; //数值变更大小
        [ProtoMember(7)]
        public bool IsFirstGet; //是否是第一次chaju
        [ProtoMember(8)]
        public bool CanClean;   //能否被清除
        [ProtoMember(9)]
        public string FieldName;    //修饰器指定属性名
        [ProtoMember(10)]
        public float LastTime;  //buff持有最大时间
        [ProtoMember(11)]
        public int BuffType; //buff的效果类型，枚举
        [ProtoMember(12)]
        public int BuffLevel;    //buff级别
        [ProtoMember(13)]
        public int Index;   //修饰器索引，表示这是buff的第几个修饰器
        [ProtoMember(14)]
        public int TypeIndex;   //是不是相同buff索引
        [ProtoMember(15)]
        public int OverlayTimes = 1; //可叠加的次数

        /// <summary>
        /// These four fields carry no ProtoMember, so protobuf-net leaves them out; Character,
        /// Onwer and Prop come back only when Init runs again.
        /// </summary>
        public GameObject Effect;   //效果粒子对象
        public object Onwer;    //修饰器属性Class实例
        public Character Character; //玩家父
        public PropertyInfo Prop;   //属性身份信息，可get/set

        public Buff(int id, int index, int indexType, float addTimePercent)
        {
            this.Id = id;
            this.Index = index;
            this.TypeIndex = indexType;
            DataBase.ConfigBuff bc = DataBase.ConfigBuff.get(id);
            // Duration scales with the bonus. For example, 10 s with 0.2 gives 12 s, and a config
            // value of -1 stays the permanent -1 that Update checks for, whatever the bonus.
            MaxTime = bc.DurationTime == -1 ? -1f : (float)bc.DurationTime * (1 + addTimePercent);
            LeftTime = MaxTime;
            EffectTime = 0;
            this.IsFirstGet = true;
            this.CanClean = (bc.CanClean == 1) ? true : false;
            this.Visable = (bc.Visable == 1) ? true : false;
            BuffType = bc.Type;
            BuffLevel = bc.Level;
            // Only indexes 0, 1 and 2 pick a slot; any other index leaves FieldValue at 0 and
            // FieldName null.
            switch (index)
            {
                case 0:
                    FieldValue = DataBase.ConfigBuff.getEffectValue0(id);
                    FieldName = DataBase.ConfigBuff.getTarget0(id);
                    break;
                case 1:
                    FieldValue = DataBase.ConfigBuff.getEffectValue1(id);
                    FieldName = DataBase.ConfigBuff.getTarget1(id);
                    break;
                case 2:
                    FieldValue = DataBase.ConfigBuff.getEffectValue2(id);
                    FieldName = DataBase.ConfigBuff.getTarget2(id);
                    break;
            }
        }

        public void Init(Character c)
        {
            this.Character = c;

            Onwer = c;
            // Walks the dotted path one segment at a time. For "A.B", Prop first becomes A on the
            // Character and Onwer becomes A's value; then Prop becomes B on Onwer's type. The last
            // segment is never read, so Onwer ends as B's owner and Prop as B, and a segment the
            // type lacks leaves Prop null.
            string[] p = FieldName.Split('.');
            for (int i = 0; i < p.Length; i++)
            {
                Type t = Onwer.GetType();
                Prop = t.GetProperty(p[i]);

                if (i < p.Length - 1)
                {
                    Onwer = Prop.GetValue(Onwer, null);
                }
            }
        }

        public virtual void Attach()   //数值初始化，初始化的时候，程序会自动get执行这个Attach方法
        {

        }

        public virtual void Detach(bool clearEffect = true)   //数值还原
        {
            // Returns the particle to the particle manager and clears the field so a later Detach
            // does not free it twice; passing false leaves the effect playing.
            if (clearEffect && Effect != null)
            {
                Config.ParticleManagerScript.FreeParticle(Effect);
                Effect = null;
            }
        }

        public virtual bool Update()   //带有时间(Buff持续时间，用于实施作用的时间)间隔的数值变更
        {
            if (MaxTime == -1)
            {
                return false;
            }
            // Counts down by the frame time and returns true on the first frame LeftTime reaches
            // zero or below, e.g. 0.05 s left and a 0.1 s frame gives -0.05 and true.
            LeftTime -= Time.deltaTime;

            if (LeftTime <= 0)
            {
                return true;
            }
            return false;
        }

        public void ValueChange()  //改变/撤销数值都是先获取属性，然后对数值进行运算 存储到指定属性中
        {
            if (Prop.PropertyType == typeof(int))
            {
                // oldValue is kept so the damage text appears only when Hp reads back different
                // from before the write.
                var oldValue = ((int)Prop.GetValue(Onwer, null));
                // FieldValue is truncated to int before it is multiplied, so 2.7 with OverlayTimes
                // 3 adds 6, not 8.
                Prop.SetValue(Onwer, (int)(((int)Prop.GetValue(Onwer, null)) + (int)FieldValue * OverlayTimes), null);
                if (Prop.Name == "Hp")
                {
                    if ((FieldValue * OverlayTimes) < 0 && ((int)Prop.GetValue(Onwer, null)) != oldValue)
                    {
                        // The change is negative here, so the shown amount is positive: FieldValue
                        // -5 with OverlayTimes 2 shows 10.
                        Character.ShowDamageText(-(int)FieldValue * OverlayTimes);
                    }
                }
            }
            else if (Prop.PropertyType == typeof(float))
            {
                // The float change is cut toward zero to four decimal places, e.g. 0.123456
                // becomes 0.1234, and ValueChangeBack cuts it the same way so it subtracts the
                // same amount.
                float v = (int)(this.FieldValue * OverlayTimes * 10000) / 10000.0f;
                Prop.SetValue(Onwer, (float)(((float)Prop.GetValue(Onwer, null)) + v), null);
            }
            else if (Prop.PropertyType == typeof(List<int>))
            {
                // A list target gets FieldValue added once whatever OverlayTimes is; the list is
                // changed in place and then set back through the property.
                List<int> list = (List<int>)Prop.GetValue(Onwer, null);
                list.Add((int)FieldValue);
                Prop.SetValue(Onwer, list, null);
            }
        }
        public void ValueChangeBack()
        {
            if (Prop.PropertyType == typeof(int))
            {
                // Reverses ValueChange with the same truncation, so the int is restored only if
                // OverlayTimes has not changed since; no damage text is shown on undo.
                Prop.SetValue(Onwer, (int)(((int)Prop.GetValue(Onwer, null)) - (int)FieldValue * OverlayTimes), null);
            }
            else if (Prop.PropertyType == typeof(float))
            {
                float v = (int)(this.FieldValue * OverlayTimes * 10000) / 10000.0f;
                Prop.SetValue(Onwer, (float)(((float)Prop.GetValue(Onwer, null)) - v), null);
            }
            else if (Prop.PropertyType == typeof(List<int>))
            {
                List<int> list = (List<int>)Prop.GetValue(Onwer, null);
                // Remove takes out a single matching id, so two buffs that added the same id each
                // remove one; if none is found the property is not set.
                if (list.Remove((int)FieldValue))
                {
                    Prop.SetValue(Onwer, list, null);
                }
            }
        }
    }
}
