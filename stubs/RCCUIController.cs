// Stand-in for Realistic Car Controller's RCCUIController: an on-screen pedal or arrow, pressing while
// it is touched (the host sets it).
using UnityEngine;

public class RCCUIController : MonoBehaviour
{
    public bool pressing;
}
