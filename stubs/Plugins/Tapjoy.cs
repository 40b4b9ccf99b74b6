// Stand-in for the legacy Tapjoy Unity plugin: its manager object and view types (nothing outside the Tapjoy build switch calls it).
using UnityEngine;

public enum TapjoyViewType { FULLSCREEN_AD, DAILY_REWARD_AD, OFFERWALL_AD }
public class TapjoyPlugin : MonoBehaviour { }
