/*
 * Double vision camera effect that copies the frame unchanged at zero amount and otherwise blits
 * it through the material.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu ("Colorful/Double Vision")]
public class CC_DoubleVision : CC_Base
{
    public Vector2 displace = new Vector2(0.7f,0f);

    [Range(0.0f, 1f)]
    public float amount = 1f;

    void OnRenderImage(RenderTexture source, RenderTexture destination) {

        if (amount == 0f){
            Graphics.Blit(source, destination);
            return;
        }

        // Converts displace from pixels to a fraction of the screen, e.g. x 0.7 at 1920 wide gives
        // about 0.00036.
        material.SetVector("_Displace", new Vector2(displace.x / Screen.width, displace.y / Screen.height));
        material.SetFloat("_Amount", amount);

        Graphics.Blit(source, destination, material);
    }
}
