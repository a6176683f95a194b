using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the webcam feed on rawImageWebCam, which renderCamera renders into its target texture (the
/// team logo).
/// </summary>
public class PhotoRecorder : MonoBehaviour
{
	public Camera renderCamera;

	public RawImage rawImageWebCam;

	private WebCamTexture webCamTexture;

	public void Play()
	{
		if (webCamTexture == null) {
			webCamTexture = new WebCamTexture();
		}
		rawImageWebCam.texture = webCamTexture;
		webCamTexture.Play();
	}

	public void Stop()
	{
		if (webCamTexture != null) {
			webCamTexture.Stop();
		}
	}
}
