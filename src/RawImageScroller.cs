/*
 * Scrolls a RawImage's texture horizontally by moving its UV rect ScrollDir units per second.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RawImage))]
public class RawImageScroller : MonoBehaviour {

    public float ScrollDir;

    RawImage raw;
    Rect rect;

    void Start()
    {
        raw = GetComponent<RawImage>();
        rect = raw.uvRect;
    }

    void Update()
    {
        rect.x += ScrollDir * Time.deltaTime;
        raw.uvRect = rect;
    }
}
