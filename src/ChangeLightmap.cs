/*
 * On start, switches grass under an object named euro2016 to night. If the scene has lightmaps, it
 * swaps lightmaps, light probes and the cubemap for ones loaded from Resources. The cubemap is
 * stored in SceneParameters and re-applied by every CubemapSetter in the scene.
 */
using UnityEngine;

public class ChangeLightmap : MonoBehaviour 
{
    public string[] newLightmap;
    public string newProps;
    public string cubeMap;

    void Start () 
    {
		Debug.LogError ("Change light map ", gameObject);
		updateGrassInScene();		
        // With no lightmaps this also skips the light probe and cubemap swaps below.
        if (LightmapSettings.lightmaps == null || LightmapSettings.lightmaps.Length < 1)
            return;
		
        for (int i = 0; i < newLightmap.Length; ++i)
        {
            var nl = newLightmap[i];

            // Entry i targets lightmap slot i; an empty entry leaves that slot as it is.
            if (!string.IsNullOrEmpty(nl))
            {
                Texture2D tex = Resources.Load<Texture2D>(nl);
                if (tex != null)
                {
                    // The whole array is assigned back to LightmapSettings after each replaced
                    // slot.
                    LightmapData[] maps = LightmapSettings.lightmaps;

                    maps[i].lightmapFar = tex;

                    LightmapSettings.lightmaps = maps;
                }
                else
                {
                    Debug.LogError("Unable to find " + nl, gameObject);
                }
            }
        }

        if (!string.IsNullOrEmpty(newProps))
        {
            LightProbes p = Resources.Load<LightProbes>(newProps);

            // A light probe path that does not load is skipped without a log, unlike a lightmap
            // path.
            if (p != null)
            {
                LightmapSettings.lightProbes = p;
            }
        }

        if (!string.IsNullOrEmpty(cubeMap))
        {
            Cubemap cm = Resources.Load<Cubemap>(cubeMap);
            if (cm != null)
            {
                SceneParameters.Instance.cubmap = cm;

                //find all scene cubemap and assign
                CubemapSetter[] cubemaps = FindObjectsOfType<CubemapSetter>();
                // Setters already in the scene are made to pick up the new cubemap from
                // SceneParameters.
                foreach(CubemapSetter cube in cubemaps)
                {
                    cube.AssignCubemap();
                }
            }
        }
    }
	
	void updateGrassInScene()
	{	
		// search euro2016
		GameObject euroScene =  GameObject.Find("euro2016");
		if (euroScene != null)
		{		
		//set grass activate = true
			utiles.enableChildrenByName(euroScene.transform, true, "grass_night"); 	// 012_grass_week6-anoch	
			utiles.enableChildrenByName(euroScene.transform, false, "grass_day");     // 012_grass_week6-morning
		}	
	}

    void OnEnable()
    {
    }

}
