/*
 * Encodes hit kinds as bit flags in an int: each HitTypeExtEnum value is a bit position. Adding
 * sets its bit with OR, removing clears it with AND NOT, and IsContainHitTypeExt tests it as an
 * extension on int.
 */
using UnityEngine;

namespace Keplerth
{
    public static class HitTypeExt
    {
        public static int NewHitTypeExt(HitTypeExtEnum hitTypeEnum)
        {
            // The enum's numeric value is the bit index; for example, a value of 3 gives 8.
            return 1 << (int)hitTypeEnum;
        }

        public static int NewHitTypeExt(HitTypeExtEnum[] hitTypeEnums)
        {
            int ext = 0;
            foreach (var hitTypeEnum in hitTypeEnums)
            {
                ext = AddHitTypeExt(ext, hitTypeEnum);
            }
            return ext;
        }

        /// <summary>
        /// Takes a mask, not an enum value, so several bits can be merged at once; for example, 5
        /// and 2 give 7.
        /// </summary>
        public static int AddHitTypeExt(int oldExt, int addExt)
        {
            return oldExt | addExt;
        }

        /// <summary>
        /// Clearing a bit that is not set leaves the value unchanged; for example, 5 without 2
        /// stays 5.
        /// </summary>
        public static int RemoveHitTypeExt(int oldExt, int removeExt)
        {
            return oldExt & ~removeExt;
        }

        public static int AddHitTypeExt (int oldExt, HitTypeExtEnum addEnum)
        {
            return AddHitTypeExt(oldExt, NewHitTypeExt(addEnum));
        }

        public static int RemoveHitTypeExt(int oldExt, HitTypeExtEnum removeEnum)
        {
            return RemoveHitTypeExt(oldExt, NewHitTypeExt(removeEnum));
        }

        public static bool IsContainHitTypeExt(this int ext, HitTypeExtEnum checkEnum)
        {
            return (ext & NewHitTypeExt(checkEnum)) != 0;
        }

        /// <summary>
        /// Starts from 0, so all three false yields 0.
        /// </summary>
        public static int NewHitTypeExt(bool IsExploed, bool IsRemoteAttack, bool IsTrap)
        {
            int ext = 0;
            if (IsExploed)
            {
                ext = AddHitTypeExt(ext, HitTypeExtEnum.IsExploed);
            }
            if (IsRemoteAttack)
            {
                ext = AddHitTypeExt(ext, HitTypeExtEnum.IsRemoteAttack);
            }
            if (IsTrap)
            {
                ext = AddHitTypeExt(ext, HitTypeExtEnum.IsTrap);
            }
            return ext;
        }
    }
}
