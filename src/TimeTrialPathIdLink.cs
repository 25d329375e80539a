/*
 * Tags an object with a time-trial path id.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeTrialPathIdLink : MonoBehaviour {

    public TimeTrialPathId PathId;
}
