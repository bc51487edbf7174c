// Stand-in for the SimpleSmoothMouseLook camera script: there is no mouse, so it only is enabled or not.
using UnityEngine;

public class SimpleSmoothMouseLook : MonoBehaviour { }
