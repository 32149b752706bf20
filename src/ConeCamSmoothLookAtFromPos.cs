/// <summary>
/// The cone camera: Edy's CamSmoothLookAtFromPos placed at the cone (pos) and looking at the car
/// (target); pickableObject renders its MainConeCamera child when a cone is taken.
/// </summary>
public class ConeCamSmoothLookAtFromPos : CamSmoothLookAtFromPos
{
}
