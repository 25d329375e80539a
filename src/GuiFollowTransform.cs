/*
 * Keeps a UI element positioned over a world Transform every frame and can scale it by distance
 * from the main camera.
 */
using UnityEngine;

public class GuiFollowTransform : MonoBehaviour {
    public Transform Follow;

    public Vector2 GuiScale = new Vector2(1, 0.5f);
    public Vector2 DistanceRange = new Vector2(1, 10);
    public bool DoDistanceScale;

    RectTransform rectForm;
    RectTransform canvasRectT;

    void Start()
    {
        rectForm = GetComponent<RectTransform>();
        canvasRectT = GetComponentInParent<Canvas>().GetComponent<RectTransform>();
    }

    void Update()
    {
        if (Follow != null)
        {
            Vector3 screenPos = Camera.main.WorldToViewportPoint(Follow.position);
            // Viewport coordinates run 0 to 1; shifting by 0.5 and multiplying by canvas size
            // gives an offset from the canvas centre, e.g. viewport (0.75, 0.5) on a 1920x1080
            // canvas becomes (480, 0).
            screenPos.x -= 0.5f;
            screenPos.y -= 0.5f;
            screenPos.x *= canvasRectT.sizeDelta.x;
            screenPos.y *= canvasRectT.sizeDelta.y;
            rectForm.anchoredPosition = screenPos;

            //Scale
            if (DoDistanceScale)
            {
                // The viewport z is distance from the camera in world units.
                float distance = screenPos.z;
                distance = Mathf.Clamp(distance, DistanceRange.x, DistanceRange.y);
                distance = (distance - DistanceRange.x) / (DistanceRange.y - DistanceRange.x); //0 to 1

                // With defaults, a distance of 5.5 normalizes to 0.5 and gives scale 0.75.
                float scale = Mathf.Lerp(GuiScale.x, GuiScale.y, distance);
                rectForm.localScale = Vector3.one * scale;
            }
        }
    }

}
