/*
 * Vignette camera effect with no pass-through case; desaturate selects pass 1, otherwise pass 0.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu ("Colorful/Fast Vignette")]
public class CC_FastVignette : CC_Base
{
    public bool desaturate = false;
    public Vector2 center = new Vector2(0.5f, 0.5f);

    [Range(-100f, 100f)]
    public float sharpness = 10f;
    [Range(0, 100f)]
    public float darkness = 30f;

    void OnRenderImage(RenderTexture source, RenderTexture destination) {

        // Packs center and the scaled sliders into one vector: the default sharpness 10 becomes
        // 0.1 and darkness 30 becomes 0.6.
        material.SetVector ("_Data", new Vector4(center.x, center.y, sharpness*.01f, darkness*.02f));
        
        Graphics.Blit (source, destination, material, desaturate ? 1 : 0);
    }
}
