/*
 * Defines the three packets of the PvP preparation screen: the chosen map, a player's name and a
 * player's ready state. Each sends its value as text through Encoding.Default rather than as
 * binary. Each Process updates PhoneUIFunctions.PvPPrepare and picks the left or right side by
 * whether the local mode is MASTER.
 */
using System.Text;

#region PvPPrepareMap
namespace STAR.Net.Packet {
    public class PvPPrepareMap :
        IPacketData {
        int _mapIndex;

        public PvPPrepareMap() : this(-1) { }

        public PvPPrepareMap(int mapIndex) {
            _mapIndex = mapIndex;
        }

        public byte[] Encode() {
            // The index travels as decimal text, so 3 becomes the bytes of "3" and -1 the bytes of
            // "-1"; Decode parses it back with int.Parse, which throws on text that is not a
            // number.
            return Encoding.Default.GetBytes(_mapIndex.ToString());
        }

        public void Decode(byte[] data) {
            if (data != null) _mapIndex = int.Parse(Encoding.Default.GetString(data));
        }

        public void Process() {
            UnityEngine.Debug.Log(string.Format("Network:{0}", _mapIndex));

            // 观察者只能观察
            if (PhoneUIFunctions.PvP.Mode == STAR.Net.ModeType.MASTER) return;
            PhoneUIFunctions.PvPPrepare.SetMap(_mapIndex);
        }

        public PacketSignature Signature {
            get { return PacketSignature.PvPPrepareMap; }
        }
    }
}
#endregion PvPPrepareMap

#region PvPPrepareName
namespace STAR.Net.Packet {

    public class PvPPrepareName :
        IPacketData {
        string _name;

        public PvPPrepareName() : this(null) { }

        public PvPPrepareName(string name) {
            _name = name;
        }

        public byte[] Encode() {
            // A null name gives a null body, and Decode leaves _name unchanged when given null.
            if (_name != null) return Encoding.Default.GetBytes(_name);
            return null;
        }

        public void Decode(byte[] data) {
            if (data != null) _name = Encoding.Default.GetString(data);
        }

        public void Process() {
            UnityEngine.Debug.Log(string.Format("Network:{0}", _name));

            // On the MASTER side the remote name goes to the right slot, otherwise to the left
            // slot.
            if (PhoneUIFunctions.PvP.Mode == STAR.Net.ModeType.MASTER) {
                PhoneUIFunctions.PvPPrepare.SetRightPlayerName(_name);
            }
            else {
                PhoneUIFunctions.PvPPrepare.SetLeftPlayerName(_name);
            }

            // Receiving a name resets both players to not ready and enables the ready button.
            PhoneUIFunctions.PvPPrepare.SetLeftPlayerStatus(PhoneUIFunctions.PvPPrepare.PlayerStatus.NotReady);
            PhoneUIFunctions.PvPPrepare.SetRightPlayerStatus(PhoneUIFunctions.PvPPrepare.PlayerStatus.NotReady);

            PhoneUIFunctions.PvPPrepare.SetReadyButtonStatus(true);
        }

        public PacketSignature Signature {
            get { return PacketSignature.PvPPrepareName; }
        }
    }
}
#endregion PvPPrepareName

#region PvPPrepareReady
namespace STAR.Net.Packet {

    public class PvPPrepareReady :
        IPacketData {
        bool _ready;

        public PvPPrepareReady() : this(false) { }

        public PvPPrepareReady(bool ready) {
            _ready = ready;
        }

        public byte[] Encode() {
            // bool.ToString gives "True" or "False", which bool.Parse reads back regardless of
            // case.
            return Encoding.Default.GetBytes(_ready.ToString());
        }

        public void Decode(byte[] data) {
            if (data != null) _ready = bool.Parse(Encoding.Default.GetString(data));
        }

        public void Process() {
            var status = _ready
                       ? PhoneUIFunctions.PvPPrepare.PlayerStatus.Ready
                       : PhoneUIFunctions.PvPPrepare.PlayerStatus.NotReady;

            // Same side choice as the name packet, right on MASTER and left otherwise;
            // SetOtherPlayerStatus receives the status as well.
            if (PhoneUIFunctions.PvP.Mode == STAR.Net.ModeType.MASTER) {
                PhoneUIFunctions.PvPPrepare.SetRightPlayerStatus(status);
            }
            else {
                PhoneUIFunctions.PvPPrepare.SetLeftPlayerStatus(status);
            }
            PhoneUIFunctions.PvPPrepare.SetOtherPlayerStatus(status);
        }

        public PacketSignature Signature {
            get { return PacketSignature.PvPPrepareReady; }
        }
    }
}
#endregion PvPPrepareReady
