/*
 * Blends an overlay texture onto the camera image; with no texture or a zero amount the frame
 * passes through unchanged.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu ("Colorful/Blend")]
public class CC_Blend : CC_Base {

    public Texture texture;

    public int mode;

    [Range(0.0f, 1f)]
    public float amount = 1f;

    void OnRenderImage(RenderTexture source, RenderTexture destination) {
        if (texture == null || amount == 0f){
            Graphics.Blit(source, destination);
            return;
        }

        material.SetTexture("_OverlayTex", texture);
        material.SetFloat("_Amount", amount);

        // mode is used as the shader pass index.
        Graphics.Blit(source, destination, material, mode);
    }
}
