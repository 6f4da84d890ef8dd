/*
 * Registers camera clips for the shared boss states: on start, each clip whose name begins with
 * "camera_" plus a state prefix is added to the first matching state, so "camera_default" feeds
 * FW. Clips matching nothing are ignored.
 */
using UnityEngine;

public class BossCamera : BossAnimationController {

  public BossCamera () : base() {}

  //**************************************************

  private static readonly string[] ANM_STATE_STARTS_NAME = new string[(int)BossAnmState.MAX] {
    string.Empty,
    "enter",
    "default",
    "at_01",
    "at_02",
    "at_03",
    "at_04",
    "dmg_01",
    "dmg_02",
    "die",
  };

  public override void start () {
    base.start ();
    foreach (AnimationState state in refAnm) {
      string animName = state.name;
      for (int i = (int)BossAnmState.ENTER; i < (int)BossAnmState.MAX; ++i) {
        if (animName.StartsWith ("camera_" + ANM_STATE_STARTS_NAME [i])) {
          AddAnimationName ((BossAnmState)i, animName);
          break;
        }
      }
    }
  }

}
