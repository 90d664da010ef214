// Stand-ins for store assets and services that are not rebuilt: Unity's standard camera helpers, the
// traffic asset, the ad service and the game's ad wrapper. They keep what is set on them and note
// what was called; no ads are shown.
using UnityEngine;

namespace UnityStandardAssets.Cameras
{
    public class LookatTarget : MonoBehaviour
    {
        public Transform target;
        public void SetTarget(Transform newTransform) => target = newTransform;
    }
}

namespace UnityStandardAssets.Utility
{
    public class FollowTarget : MonoBehaviour { public Transform target; }
}

public class TSSimpleCar2 : MonoBehaviour
{
    public RCC_CarControllerV3 player;
    /// <summary>Finds the player's vehicle again.</summary>
    public void UpdateTS() => player = FindObjectOfType<RCC_CarControllerV3>();
}

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static string initializedWith;
        public static void Initialize(string appId) => initializedWith = appId;
    }
}

public class InterstitialAdManager : MonoBehaviour
{
    public int shown, mapsLoaded;
    public void ShowAd(bool force) => shown++;
    public void MapLoaded() => mapsLoaded++;
}
