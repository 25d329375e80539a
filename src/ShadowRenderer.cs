/*
 * Renders a shadow map. The camera is disabled, so it draws only when LateUpdate calls
 * RenderWithShader, into a square render texture that a child Projector displays. The menu and PC
 * use the high-resolution texture and material; other platforms use the low ones. Runs in the
 * editor too.
 */
using UnityEngine;
using fenladex;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class ShadowRenderer : MonoBehaviour {

    public Shader ReplaceShader;
    public RenderTexture RendTexHigh, RendTexLow;
    public Material RendTextMatHigh, RendTextMatLow;

    public bool IsMenu;

    private Camera cam;
    private Projector projector;

    void Start()
    {
        cam = GetComponent<Camera>();
        projector = GetComponentInChildren<Projector>();
        cam.enabled = false;

        cam.aspect = 1;

        if (IsMenu || PlatformHelper.IsPC)
        {
            cam.targetTexture = RendTexHigh;
            projector.material = RendTextMatHigh;
        }
        else
        {
            cam.targetTexture = RendTexLow;
            projector.material = RendTextMatLow;
        }


        // Forward is captured once, so rotating this object later does not update the projector.
        projector.material.SetVector("_ProjectorForward", transform.forward);
    }

    void LateUpdate()
    {
        // Objects are drawn only if ReplaceShader has a subshader whose RenderType tag matches
        // theirs.
        cam.RenderWithShader(ReplaceShader, "RenderType");
    }
}
