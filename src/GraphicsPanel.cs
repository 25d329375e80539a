/*
 * Declares a component class that has no fields or methods.
 */
using UnityEngine;
using UnityEngine.UI;

public class GraphicsPanel : MonoBehaviour
{

}
