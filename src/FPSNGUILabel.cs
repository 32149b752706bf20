/*
 * Shows frames per second on the UILabel of the same object and keeps that object across scene
 * loads. Clicking it destroys the other NGUI widgets and panels it finds, keeping only this label
 * and its panel.
 */
using UnityEngine;


public class FPSNGUILabel : MonoBehaviour
{
    float elapsed = 0;
    int fps = 0;
    
    UILabel nGuiLabel;
    float lastUpdateTime = 0f;
    
    void Start()
    {
        nGuiLabel = GetComponent<UILabel>();
        
        DontDestroyOnLoad(gameObject);
    }
    
    void Update()
    {
        if (lastUpdateTime > 0f)
        {
            // Adds up real time between frames, so Time.timeScale has no effect. The first frame
            // only records the starting time.
            elapsed += Time.realtimeSinceStartup - lastUpdateTime;
        }
        lastUpdateTime = Time.realtimeSinceStartup;
        
        fps++;
        
        // Once a second has passed, the frame count is shown and both counters restart. For
        // example, 58 frames over 1.01 s shows 58; the extra 0.01 s is dropped.
        if (elapsed >= 1)
        {
            elapsed = 0;
            
            nGuiLabel.text = fps.ToString("D");
            
            fps = 0;
        }
    }
    
    void OnClick()
    {       
        foreach (UILabelDynamic instance in FindObjectsOfType(typeof(UILabelDynamic)))
            Destroy(instance);
        
        foreach (UILabelAnimated instance in FindObjectsOfType(typeof(UILabelAnimated)))
            Destroy(instance);    
        
        // The FPS label and its panel are spared so that the counter keeps showing.
        foreach (UILabel instance in FindObjectsOfType(typeof(UILabel)))
            if (instance != nGuiLabel)
                Destroy(instance);
            
        foreach (UITextureDynamic instance in FindObjectsOfType(typeof(UITextureDynamic)))
            Destroy(instance);
        
        foreach (UITexture instance in FindObjectsOfType(typeof(UITexture)))
            Destroy(instance);
        
        foreach (UISprite instance in FindObjectsOfType(typeof(UISprite)))
            Destroy(instance);
        
        foreach(UIPanel instance in FindObjectsOfType(typeof (UIPanel)))
            if (instance != nGuiLabel.panel)
                Destroy(instance);
    }
}
