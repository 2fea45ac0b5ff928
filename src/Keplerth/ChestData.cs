using ProtoBuf;

namespace Keplerth
{
    /// <summary>
    /// One chest as the server lends it to a client (CmdGetNearbyChests) and gets it back
    /// (CmdSetNearbyChests): where it stands, its chest id and its contents. Protobuf field numbers
    /// are the network format.
    /// </summary>
    [ProtoContract]
    public class ChestData
    {
        [ProtoMember(1)]
        public int Floor;

        [ProtoMember(2)]
        public int X;

        [ProtoMember(3)]
        public int Y;

        [ProtoMember(4)]
        public int ChestId;

        [ProtoMember(5)]
        public ItemDatas ItemDatas;
    }
}
