/*
 * Holds serializable player options; TargetFrameRate is 30 in power-save mode and 60 otherwise.
 */
using UnityEngine;
using System;
using fenladex;

[Serializable]
public class GameSettings {
    public bool PowerSave = false;
    public double ForkElevationReversal = -1;

    public int TargetFrameRate {
        get{
            return PowerSave ? 30 : 60;
        }
    }
}
