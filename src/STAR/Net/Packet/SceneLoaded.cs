/*
 * Sends a scene name, "battle" unless Decode has replaced it. BinaryWriter writes the string with
 * a length prefix, so "battle" takes 1 length byte plus 6 bytes. Decode reads it with ReadString
 * and Process prints it to the console.
 */
using System;
using System.IO;
using UnityEngine;
namespace STAR.Net.Packet {
  public class SceneLoaded : IPacketData {
    private string _name = "battle";
    public SceneLoaded() { }
    public PacketSignature Signature { get { return PacketSignature.SceneLoaded; } }
    public byte[] Encode() {
      MemoryStream ms_ = new MemoryStream();
      BinaryWriter writer_ = new BinaryWriter(ms_);
      writer_.Write(_name);
      writer_.Close();
      byte[] bytes_ = ms_.ToArray();
      ms_.Close();
      return bytes_;
    }
    public void Decode(byte[] data) {
      MemoryStream ms_ = new MemoryStream(data);
      BinaryReader reader_ = new BinaryReader(ms_);
      _name = reader_.ReadString();
      reader_.Close();
      ms_.Close();
    }
    public void Process() {
      Console.WriteLine("{0}", _name);
    }
  }
}
