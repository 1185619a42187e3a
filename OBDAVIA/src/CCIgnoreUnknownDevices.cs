using UnityEngine;
using InControl;


[RequireComponent( typeof(InControlManager) )]
public class CCIgnoreUnknownDevices : MonoBehaviour
{
  void Awake()
  {
    InputManager.HideDevicesWithProfile( typeof(UnknownUnityDeviceProfile) );

    // Fix for infinite loop bug when no controllers are connected. We need to
    // _force_ InControl to rewrite its device list after hiding these devices.
    GetComponent<InControlManager>().enabled = false;
    GetComponent<InControlManager>().enabled = true;
  }
}
