/*
 * Carries one int status code as the entire 4-byte payload, converted with BitConverter in the
 * host's byte order. The parameterless constructor chains to code 0, and Process takes no action.
 */
using System;
using UnityEngine;
namespace STAR.Net.Packet {
  public class SyncNetState : IPacketData {
    int _code = 0;
    public SyncNetState():this(0) { }
    public SyncNetState(int code) { _code = code; }
    // send{ state_code(int) }
    // receive{ state_code(int) }
    public byte[] Encode() { return BitConverter.GetBytes(_code); }
    public void Decode(byte[] data) { _code = BitConverter.ToInt32(data, 0); }
    public void Process() { }
    public PacketSignature Signature { get { return PacketSignature.SyncNetState; } }
  }
}
