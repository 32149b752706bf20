// Stand-in for Prime31 StoreKit (iOS billing): its MonoBehaviourGUI base and the product type the game declares.
using UnityEngine;

namespace Prime31
{
    public class MonoBehaviourGUI : MonoBehaviour { }

    public class StoreKitProduct { }
}
