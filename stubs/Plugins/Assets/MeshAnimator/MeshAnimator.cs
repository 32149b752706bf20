// Stand-in for the MeshAnimator asset: plays nothing here.
using UnityEngine;

public class MeshAnimator : MonoBehaviour
{
    public void Play(string animationName) { }
}
