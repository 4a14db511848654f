/*
 * A component whose only member is a public string field.
 */
using UnityEngine;

namespace ULTRARandomizer.MonoBehaviours
{
    class DontRandomize : MonoBehaviour
    {
        public string nothing = "this is literally nothing";
    }
}
