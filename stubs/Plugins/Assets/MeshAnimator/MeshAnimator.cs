// Stand-in for the MeshAnimator asset: remembers the animation asked to play.
using UnityEngine;

public class MeshAnimator : MonoBehaviour
{
    public string currentAnimation;

    public void Play(string animationName) { currentAnimation = animationName; }
}
