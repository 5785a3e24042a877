// Stand-in for the vehicle physics asset (namespace EVP): the fields the scripts write, no physics.
using UnityEngine;

namespace EVP
{
    public class VehicleStandardInput : MonoBehaviour
    {
        public float steerInput;
        public float forwardInput;
        public float reverseInput;
        public float handbrakeInput;
    }

    public class VehicleCameraController : MonoBehaviour
    {
        public Transform target;
        public Transform targetFixedPosition;
    }

    public class RigidbodyPause : MonoBehaviour
    {
        public bool pause;
    }
}
