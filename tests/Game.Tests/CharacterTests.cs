/*
 * Tests the on-foot character's key-driven walking and turning, and an AI driver's steering toward
 * a racing line. Each test builds its objects inactive, sets every field, activates them and then
 * steps the player loop.
 */
using UnityEngine;
using Xunit;

// J69: the on-foot character and the AI drivers.
public class CharacterTests : GameTest
{
    /// <summary>
    /// The body stays inactive until the controller, the three-state animation machine with its
    /// pelvis child, the Animation and the input camera are all attached.
    /// </summary>
    static playerControlScript Character(out AnimationStateMachine asm)
    {
        GameObject camera = new GameObject("Camera");
        camera.AddComponent<BackFollowCamera>().cameraObject = camera;
        GameObject body = new GameObject("Player");
        body.SetActive(false);
        body.AddComponent<CharacterController>();
        asm = body.AddComponent<AnimationStateMachine>();
        // The walk check at 558 looks for the "move" state.
        asm.states = new[] { new AnimationStateMachine.StateSetup { name = "idle" }, new AnimationStateMachine.StateSetup { name = "move" }, new AnimationStateMachine.StateSetup { name = "jump" } };
        asm.pelvis = new GameObject("Pelvis").transform;
        asm.pelvis.parent = body.transform;
        body.AddComponent<Animation>();
        playerControlScript player = body.AddComponent<playerControlScript>();
        player.inputCamera = camera;
        body.SetActive(true);
        return player;
    }

    [Fact]
    public void J69_Character_WalksAndTurnsFromTheKeys()
    {
        playerControlScript player = Character(out AnimationStateMachine asm);
        Input.SetKey(KeyCode.W, true);
        Input.SetKey(KeyCode.D, true);
        PlayerLoop.Run(1f);
        Input.SetKey(KeyCode.W, false);
        Input.SetKey(KeyCode.D, false);

        // Joining the current and destination state passes whether the machine is already in move
        // or still blending into it.
        Assert.Contains("move", asm.GetCurrentState() + asm.GetCurrentDestinationState());
        // After W and D are held for 1 s, the yaw must be near 90 degrees, so the character faces
        // +x.
        Assert.InRange(player.transform.eulerAngles.y, 80f, 100f);

        // The walk animation carries the pelvis forward; the controller moves the character by it.
        Vector3 before = player.transform.position;
        // Facing 80 to 100 degrees, a 0.5 push along local z gives at least 0.5 × cos 10° ≈ 0.49
        // along world x, which clears the 0.4 bound.
        asm.pelvis.localPosition += new Vector3(0f, 0f, 0.5f);
        PlayerLoop.Frame();
        Assert.True(player.transform.position.x - before.x > 0.4f);
    }

    [Fact]
    public void J69_AiDriver_SteersTowardItsRacingLine()
    {
        GameObject line = new GameObject("RacingLine");
        // From the car at (1,0,1), which faces +z, the second point (10,0,10) lies ahead and to
        // the right, so the steer is positive.
        foreach (Vector3 p in new[] { new Vector3(0, 0, 0), new Vector3(10, 0, 10), new Vector3(20, 0, 0), new Vector3(10, 0, -10) })
        {
            Transform point = new GameObject("Point").transform;
            point.position = p;
            point.parent = line.transform;
        }
        GameObject car = new GameObject("AICar");
        // Kept inactive so the physics component has its AI and racing line before it starts.
        car.SetActive(false);
        car.transform.position = new Vector3(1, 0, 1);
        car.AddComponent<Rigidbody>();
        CarControl control = car.AddComponent<CarControl>();
        // Widths are ignored here; Unity's SetWidth sets the line's start and end widths.
        car.AddComponent<AI4EdyVehiclePhysics>().AI = new ProRacingAI { racingLine = line.AddComponent<BaseRacingLine>() };
        car.SetActive(true);

        PlayerLoop.Frame();

        Assert.True(control.steerInput > 0.5f);
        Assert.Equal(1f, control.motorInput);
        Assert.Equal(1, control.gearInput);
    }
}
