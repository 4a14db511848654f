/*
 * A MonoBehaviour whose Awake, Start, Update and LateUpdate callbacks all return without doing
 * anything, so attaching it changes no state.
 */
using ULTRARandomizer;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ULTRARandomizer.MonoBehaviours
{
    class ULTRARandomizerComponent : MonoBehaviour
    {
        public void Awake()
        {
        }

        public void Start()
        {
            return;
        }

        public void Update()
        {
            return;
        }
        public void LateUpdate()
        {
            return;
        }
    }
}
