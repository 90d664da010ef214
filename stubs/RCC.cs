// Stand-in for the vehicle physics asset: not rebuilt; its parts keep what is set on them and find the
// current vehicle, so that the scripts run. Vehicles move only when the host puts them somewhere.
using UnityEngine;

public class RCC_Settings
{
    public enum ControllerType { Keyboard, Mobile }
    public static RCC_Settings Instance { get; } = new RCC_Settings();
    public ControllerType controllerType;
}

public class RCC_CarControllerV3 : MonoBehaviour
{
    public bool engineRunning, automaticGear = true;
    public float fuelInput;
    public void KillOrStartEngine(bool kill) => engineRunning = !kill;
}

public class RCC_Chassis : MonoBehaviour { }

public class RCC_TruckTrailer : MonoBehaviour { public RCC_CarControllerV3 carController; }

public class RCC_WheelCollider : MonoBehaviour
{
    public RCC_CarControllerV3 carController;
    /// <summary>Takes the car controller of the vehicle its trailer is hitched to.</summary>
    public void SetCarController() => carController = GetComponentInParent<RCC_TruckTrailer>().carController;
}

public class RCC_MobileButtons : MonoBehaviour
{
    public float sensitivity = 1;
    public RCC_CarControllerV3 carController;
    public void SetController() => carController = FindObjectOfType<RCC_CarControllerV3>();
}

public class RCC_DashboardInputs : MonoBehaviour
{
    public RCC_CarControllerV3 carController;
    public void SetLabels() => carController = FindObjectOfType<RCC_CarControllerV3>();
}
