/*
 * Rotates the screen to follow the device when it is turned to landscape, and reports through
 * CheckRotate whether a rotation happened. Awake sets the flag so the first frame reads as
 * rotated. Each Update clears it and sets it again only on the frame it changes
 * Screen.orientation.
 */
using UnityEngine;

public class ScreenRotate : MonoBehaviour
{
    bool m_Rotate;

	public ScreenRotate() {
	}

    public bool CheckRotate() {
        return m_Rotate;
    }

    void Awake()
    {
        m_Rotate = true;
    }

    // Update is called once per frame
    void Update()
    {
        m_Rotate = false;

        ScreenOrientation deviceOrientation = ScreenOrientation.Portrait;

        // Unknown, FaceUp and FaceDown map to Portrait, so a device lying flat counts as portrait.
        switch (Input.deviceOrientation) {
            case DeviceOrientation.Unknown:
            case DeviceOrientation.Portrait:
            case DeviceOrientation.FaceUp:
            case DeviceOrientation.FaceDown:
                deviceOrientation = ScreenOrientation.Portrait;
                break;
            case DeviceOrientation.PortraitUpsideDown:
                deviceOrientation = ScreenOrientation.PortraitUpsideDown;
                break;
            case DeviceOrientation.LandscapeLeft:
                deviceOrientation = ScreenOrientation.LandscapeLeft;
                break;
            case DeviceOrientation.LandscapeRight:
                deviceOrientation = ScreenOrientation.LandscapeRight;
                break;
        }

        if (Screen.orientation != deviceOrientation) {
            // Portrait readings never change the screen here; only a landscape reading that
            // differs from the current orientation rotates it.
            if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft || Input.deviceOrientation == DeviceOrientation.LandscapeRight) {
                Screen.orientation = deviceOrientation;
                m_Rotate = true;
            }
        }
    }
}
