/*
 * Records the creation of a car: its prefab name, ids, spawn pose, AI flag and the player's
 * display data (name, country, number plate parts and texture choices). Write and Read handle the
 * fields in the same fixed order. The first Start looks for an existing car, first among all
 * NetworkRigidbody objects and then in session.cars. If none is found, it builds one: in
 * multiplayer by loading the prefab asynchronously in createMultiplayer, otherwise by
 * instantiating an AI prefab. Later Starts reuse the cached car, toggling its active state by
 * playback direction. Going forward, those later Starts also teleport and reset it to the spawn
 * pose.
 */
using System.IO;
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;


public class CreateCarAction : GameAction
{
    public CreateCarAction()
    {
        TypeId = 6;
    }

    internal string Prefab;
    internal int PlayerId;
    internal int CarId;
    internal Vector3 Pos;
    internal Vector3 Forward;
    internal bool IsAI;
    internal string PlayerName;
    internal string Countery;

    internal string NP_Area;
    internal string NP_Code;
    internal string NP_Number;
    internal string BodyTexture;
    internal string HelmetTexture;
    internal string FlagTexture;
    internal string TextureInfo;



    internal NetworkRigidbody car;

    /// <summary>
    /// Read consumes these fields in exactly this order, so any change must be made to both methods
    /// together.
    /// </summary>
    public override void Write(BinaryWriter w)
    {
        base.Write(w);

        GameSessionUtil.WriteString(w, Prefab);
        w.Write(PlayerId);
        w.Write(CarId);
        GameSessionUtil.Write(w, Pos);
        GameSessionUtil.Write(w, Forward);
        w.Write(IsAI);
        GameSessionUtil.WriteString(w, PlayerName);
        GameSessionUtil.WriteString(w, Countery);

        GameSessionUtil.WriteString(w, NP_Area);
        GameSessionUtil.WriteString(w, NP_Code);
        GameSessionUtil.WriteString(w, NP_Number);

        GameSessionUtil.WriteString(w, BodyTexture);
        GameSessionUtil.WriteString(w, HelmetTexture);
        GameSessionUtil.WriteString(w, FlagTexture);
        GameSessionUtil.WriteString(w, TextureInfo);
    }

    public override string WriteDebug()
    {
        string res = base.WriteDebug();
        res = res + "CarId : " + CarId + ", Prefab : " + Prefab;
        return res + System.Environment.NewLine;
    }

    public override void Read(BinaryReader r, float version)
    {
        base.Read(r, version);

        Prefab = r.ReadString();
        PlayerId = r.ReadInt32();
        CarId = r.ReadInt32();
        Pos = GameSessionUtil.ReadVector(r);
        Forward = GameSessionUtil.ReadVector(r);
        IsAI = r.ReadBoolean();
        PlayerName = r.ReadString();
        Countery = r.ReadString();

        NP_Area = r.ReadString();
        NP_Code = r.ReadString();
        NP_Number = r.ReadString();

        BodyTexture = r.ReadString();
        HelmetTexture = r.ReadString();
        FlagTexture = r.ReadString();
        TextureInfo = r.ReadString();

    }

    public override GameAction Copy()
    {
        CreateCarAction res = new CreateCarAction();

        res.TimeStart = this.TimeStart;
        res.TimeEnd = this.TimeEnd;

        res.Prefab = this.Prefab;
        res.PlayerId = this.PlayerId;
        res.CarId = this.CarId;
        res.Pos = this.Pos;
        res.Forward = this.Forward;
        res.IsAI = this.IsAI;
        res.PlayerName = this.PlayerName;
        res.Countery = this.Countery;


        res.NP_Area = this.NP_Area;
        res.NP_Code = this.NP_Code;
        res.NP_Number = this.NP_Number;

        res.BodyTexture = this.BodyTexture;
        res.HelmetTexture = this.HelmetTexture;
        res.FlagTexture = this.FlagTexture;
        res.TextureInfo = this.TextureInfo;

        res.car = this.car;

        return res;
    }

    public override IEnumerator Apply(GameSession session, bool invokedByUser = false)
    {
        Start(session, true);
        // Creation is treated as instant, so the action ends at the time it was applied.
        this.TimeEnd = session.CurrentTime;
        yield break;
    }

    public override void Start(GameSession session, bool forward)
    {
        // A car that is already resolved is shown going forward and hidden going backward. When
        // shown, it is put back at the spawn pose and reset.
        if (car != null)
        {            
            car.gameObject.SetActive(forward);
            if (forward)
            {
                FollowCone.NewCone(session.nextCone);
                car.Teleport(this.Pos, Quaternion.LookRotation(this.Forward));
                car.Reset(true);
            }
        }
        else
        {
            car = NetworkRigidbody.all.Find(x =>
            {
               return x.sessionId == this.CarId;
            });
        }

        // A cached car, or one found in NetworkRigidbody.all, means nothing needs to be created.
        if (car != null)
        {
            
            return;
        }

        car = session.cars.Find(x =>
        {
            return x.sessionId == this.CarId;
        });

        if(car != null)
        {
            return;
        }

        // The session's gameLogicType string chooses how a missing car is built.
        if (session.gameLogicType == "multiplayer")
        {
            session.StartCoroutine(createMultiplayer(session));
        }
        else
        {
            

            if (IsAI)
            {
                // Outside multiplayer only AI cars are instantiated, from the AICars resource
                // folder; a non-AI record creates nothing here.
                var prefab = Resources.Load("AICars/" + Prefab) as GameObject;
                if (prefab != null)
                {
                    GameObject inst = GameObject.Instantiate(prefab) as GameObject;
                    inst.transform.position = this.Pos;
                    inst.transform.forward = this.Forward;
                    DontGoThroughThings dg = inst.GetComponent<DontGoThroughThings>();
                    if(dg != null)
                    {
                        GameObject.DestroyObject(dg);
                    }
                    car = inst.GetComponent<NetworkRigidbody>();                   
                    car.IsAI = true;
                    car.IsMine = true;
                    car.sessionId = this.CarId;
                    session.cars.Add(car);

                    // The AI component's applyInput flag is turned off on the new car.
                    if(car.ai != null)
                    {
                        car.ai.applyInput = false;
                    }
                }
                else
                {
                    Debug.LogError("car model is not found " + Prefab);
                }


            }

            FollowCone.NewCone(session.nextCone);

            // For a non-AI car or a failed prefab load car is still null here, so the interpolation
            // change is skipped.
            if (session.IsReplay && car != null)
            {
                car.rigidbody.interpolation = RigidbodyInterpolation.None;
            }
        }

    }

    /// <summary>
    /// Loads the prefab from Resources asynchronously by the Prefab path, then builds the car. It
    /// sets the car's ids and registers it in session.cars. Then it applies the player's name,
    /// country, number plate and textures.
    /// </summary>
    IEnumerator createMultiplayer(GameSession session)
    {

        var loader = Resources.LoadAsync(this.Prefab, typeof(GameObject));
        yield return loader;
        GameObject prefab = loader.asset as GameObject;

        if (prefab == null)
        {
            Debug.LogError("Can not load " + Prefab);
            yield break;
        }


        var pview = prefab.GetPhotonView();
        // The view id is set on the loaded prefab asset before instantiation, and set again on the
        // instance outside replays.
        pview.viewID = CarId;

        var inst = GameObject.Instantiate(prefab, this.Pos, Quaternion.LookRotation(Forward)) as GameObject;

        // In a replay the instance's PhotonView is destroyed; otherwise it keeps CarId as its view
        // id.
        if (session.IsReplay)
        {
            GameObject.Destroy(inst.GetPhotonView());
        }
        else
        {
            inst.GetPhotonView().viewID = CarId;
        }



        var fc = inst.AddComponent<FlameCreator>();

        

        this.car = inst.GetComponent<NetworkRigidbody>();
        car.sessionId = this.CarId;
        session.cars.Add(car);

        // This car is marked as not owned locally, unlike the AI path, which sets IsMine to true.
        car.IsMine = false;

        var cars = GameObject.Find("cars");
        if (cars)
        {
            car.transform.parent = cars.transform;
        }

        var sppup = car.transform.GetComponent<UIPanel>();

        if (sppup)
        {
            GameObject.Destroy(sppup);
        }

        Transform cone = car.transform.FindChild("cone");

        if (cone != null)
        {
            cone.gameObject.layer = LayerMask.NameToLayer("miniMap");

            // A new Material copy is assigned before recoloring, so the red tint is set on this
            // car's own material.
            cone.renderer.material = new Material(cone.renderer.material);
            cone.renderer.material.color = Color.red;
                
        }

        car.name = this.PlayerName;
        car.country = this.Countery;

        if (NumbersPlatesPrefabs.instance)
        {
            NumbersPlatesPrefabs.instance.LinkToCar(inst, this.NP_Area, this.NP_Code, this.NP_Number);
        }





        var pr = inst.GetComponentInChildren<PrepareRacer>();
        if (pr)
        {
            pr.Init(BodyTexture, string.Empty, HelmetTexture, FlagTexture);
        }


        // TextureInfo is a list of key=index pairs separated by ';'. For example,
        // "body=0;helmet=2" calls sets[0].doSet("body") and sets[2].doSet("helmet"). Empty
        // entries, such as one after a trailing ';', are skipped.
        if (!string.IsNullOrEmpty(TextureInfo))
        {
            var strPref = TextureInfo.Split(';');
            if (strPref != null)
            {
                var sets = inst.GetComponentsInChildren<SetTextureFromPlayerPref>();

                for (int i = 0; i < strPref.Length; i++)
                {
                    if (string.IsNullOrEmpty(strPref[i]))
                    {
                        continue;
                    }
                    var itexinfo = strPref[i].Split('=');
                    // The index part must parse as an integer within the found
                    // SetTextureFromPlayerPref components; an entry without exactly one '=' is
                    // only logged.
                    if (itexinfo.Length == 2)
                    {
                        string key = itexinfo[0];
                        int num = int.Parse(itexinfo[1]);
                        sets[num].doSet(key);
                    }
                    else
                    {
                        Debug.LogError("????");
                    }
                }

            }
        }

        DontGoThroughThings dg = inst.GetComponent<DontGoThroughThings>();
        if (dg != null)
        {
            GameObject.DestroyObject(dg);
        }



        // Team rank is refreshed only when a FootballGameController instance exists.
        if (FootballGameController.Instance != null)
        {
            session.updateTeamRank();
        }

        
        yield break;

    }

}
