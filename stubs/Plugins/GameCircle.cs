// Stand-in for the Amazon GameCircle plugin: its manager object (nothing in the game calls it).
using UnityEngine;

public class GameCircleManager : MonoBehaviour { }
