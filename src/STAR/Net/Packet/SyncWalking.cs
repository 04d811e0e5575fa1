/*
 * Declares a type in the packet namespace, built from an int and a uint.
 */
using UnityEngine;
using STAR.Player;
namespace STAR.Net.Packet {
  public class SyncWalking {
    public SyncWalking(int p, uint p_2) {
    }
  }
}
