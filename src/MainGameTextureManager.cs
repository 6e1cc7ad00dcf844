/*
 * Renders the game camera into a render texture sized as a fraction of the screen and shows it on
 * a RawImage, which lowers the rendering resolution. For example, a 1080 × 1920 screen at 0.75
 * gives an 810 × 1440 texture.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainGameTextureManager : MonoBehaviour
{
    [SerializeField] private RenderTexture mainGameTexture;
    [SerializeField] private RawImage RawImageToShowTexture;
    public Camera GameCamera;
    [SerializeField] private float renderTextureSizeFactor = 0.75f;// 1 == FULL, lower means less

    private void Awake()
    {
        InitMe();
    }

    #region Texture Init

    private void InitMe()
    {
        float TexWidth = Screen.width * renderTextureSizeFactor;
        float TexHeight = Screen.height * renderTextureSizeFactor;
        // The serialized texture is released and replaced by a new one with a 16-bit depth buffer.
        mainGameTexture.Release();
        mainGameTexture = new RenderTexture((int)TexWidth, (int)TexHeight, 16);
        mainGameTexture.Create();
        GameCamera.targetTexture = mainGameTexture;
        RawImageToShowTexture.texture = mainGameTexture;
    }

    #endregion Texture Init

    // The texture made in InitMe is released with the scene.
    private void OnDestroy()
    {
        mainGameTexture.Release();
    }
}
