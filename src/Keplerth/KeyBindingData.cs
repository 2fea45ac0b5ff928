/*
 * Holds one action's key binding as three primary/secondary pairs (defaults, current and
 * temporary) plus a Lang string. Only the current pair carries protobuf member numbers, so it is
 * the only part serialized.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ProtoBuf;

namespace Keplerth
{
    [ProtoContract]
    struct KeyBindingData
    {
        public KeyCode DefaultPrimary;
        public KeyCode DefaultSecondary;
        [ProtoMember(1)]
        public KeyCode CurPrimary;
        [ProtoMember(2)]
        public KeyCode CurSecondary;
        public KeyCode TmpPrimary;
        public KeyCode TmpSecondary;
        public string Lang;

        /// <summary>
        /// Starts all three pairs with the same keys, so current and temporary begin equal to the
        /// defaults.
        /// </summary>
        public KeyBindingData(KeyCode primary, KeyCode secondary, string lang)
        {
            DefaultPrimary = primary;
            DefaultSecondary = secondary;
            CurPrimary = DefaultPrimary;
            CurSecondary = DefaultSecondary;
            TmpPrimary = CurPrimary;
            TmpSecondary = CurSecondary;
            Lang = lang;
        }
    }
}
