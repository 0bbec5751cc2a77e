/*
 * Declares an empty component that the scene creates and hands to GGGame as its webCam.
 */
using UnityEngine;

public class WebCamHandler : MonoBehaviour {
}
