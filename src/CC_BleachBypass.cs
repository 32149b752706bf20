/*
 * Bleach bypass camera effect: an amount of zero copies the frame unchanged and skips the shader,
 * otherwise amount goes to _Amount and the frame is blitted through the material.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu ("Colorful/Bleach Bypass")]
public class CC_BleachBypass : CC_Base
{
    [Range(0.0f, 1f)]
    public float amount = 1f;

    void OnRenderImage(RenderTexture source, RenderTexture destination) {

        if (amount == 0f){
            Graphics.Blit(source, destination);
            return;
        }

        material.SetFloat("_Amount", amount);
        Graphics.Blit(source, destination, material);
    }
}
