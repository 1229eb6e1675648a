/*
 * Shows the texture captured by a TextureScreenGrabber in a child RawImage, and Grab starts a
 * capture.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenGrabberElement : MonoBehaviour {

    [SerializeField]
    private TextureScreenGrabber m_screenGrabber;
    private RawImage m_rawImage;

    private void Start(){
        m_rawImage = this.GetComponentInChildren<RawImage>();
        m_rawImage.texture = m_screenGrabber.m_renderTexture;
        m_rawImage.material.renderQueue = 4000;
    }
    
    private void Update()
    {
        // The texture is reassigned every frame because the grabber replaces it when the screen
        // size changes. uvRect crops it to the screen's share of the texture, which is 1 by 1 when
        // the sizes match.
        m_rawImage.texture = m_screenGrabber.m_renderTexture;
        if (m_rawImage.texture != null)
            m_rawImage.uvRect = new Rect(0, 0, (float)Screen.width / (float)m_rawImage.texture.width, (float)Screen.height / (float)m_rawImage.texture.height);
    }

    public void Grab()
    {
        m_screenGrabber.StartGrabScreen();
    }

    public GameObject ScreenImage { get { return m_rawImage.gameObject; } }
}
