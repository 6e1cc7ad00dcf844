/*
 * Places and scales this object so it fills the camera's view just inside the far clip plane, or
 * hides the fill quad on OpenGL ES 2 devices.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class BackgroundQuadFillManager : MonoBehaviour
{
    [SerializeField] Camera GameCamera;
    [SerializeField] GameObject FillQuad;

    private void Start()
    {
        FillCameraBG();
    }

    public void FillCameraBG()
    {
        if (SystemInfo.graphicsDeviceType == UnityEngine.Rendering.GraphicsDeviceType.OpenGLES2)
        {
            DisableQuad();
            return;
        }

        float distance = GameCamera.farClipPlane - 0.01f;
        transform.position = GameCamera.transform.position + GameCamera.transform.forward * distance;
        // The frustum height at distance d is 2·d·tan(fov/2); for example, a 60° fov with d = 100
        // gives about 115.5 units, and width is that times aspect.
        float height = Mathf.Tan(GameCamera.fieldOfView * Mathf.Deg2Rad * 0.5f) * distance * 2;
        transform.localScale = new Vector3(height * GameCamera.aspect, height, 0);
    }

    public void DisableQuad()
    {
        FillQuad.SetActive(false);
    }
}
