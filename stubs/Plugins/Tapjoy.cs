// Stand-in for the legacy Tapjoy Unity plugin: its manager object and view types (nothing outside the Tapjoy build switch calls it).
using UnityEngine;

public enum TapjoyViewType { }
public class TapjoyPlugin : MonoBehaviour { }
