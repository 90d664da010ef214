// Stand-in for the vehicle camera asset: not rebuilt; it keeps its settings and targets the current truck.
using UnityEngine;

public class VehicleCameraController : MonoBehaviour
{
    public enum CameraMode { Inside, Orbit, Top }

    [System.Serializable]
    public class OrbitSettings
    {
        public float distance = 10, _distance, horizontalSpeed = 1, verticalSpeed = 1, _horizontalSpeed = 1, _verticalSpeed = 1;
        /// <summary>Extra distance added while a trailer is in the scene.</summary>
        public float trailerDistance = 8;
        public void SetTrailer() => _distance = GameObject.FindWithTag("Trailer") ? trailerDistance : 0;
    }

    public CameraMode mode;
    public OrbitSettings mouseOrbit = new OrbitSettings();
    public Transform target;
    public void SetCamera() => target = FindObjectOfType<RCC_CarControllerV3>().transform;
}
