/*
 * Declares a component class with no fields or behaviour.
 */
using UnityEngine;
using fenladex;
using UnityEngine.UI;

public class ForceFeedbackOption : MonoBehaviour {
}
