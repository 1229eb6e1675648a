/*
 * Captures one camera frame into a screen-sized RenderTexture. StartGrabScreen sets a flag, the
 * next OnPreRender points the camera at the texture with a transparent clear, and OnPostRender
 * detaches the texture, copies it to the screen and marks the grab done for IsDoneGrabbingFrame.
 */
using UnityEngine;


public class TextureScreenGrabber : MonoBehaviour
{
    ////////////////////////////////////////////// Attributes
    [HideInInspector]
    public RenderTexture m_renderTexture;
    [HideInInspector]
    public bool m_grabFrame { get; set; }

    private Camera m_camera;
    private bool m_doneGrabbing;

    ////////////////////////////////////////////// Functions
    void Start(){
        ResizeTextureIfNeeded();
        m_camera = GetComponent<Camera>();
    }

    public void StartGrabScreen()
    {
        m_doneGrabbing = false;
        m_grabFrame = true;
    }

    public bool IsDoneGrabbingFrame() { return m_doneGrabbing;  }

    /// <summary>
    /// Recreates the texture at screen size, for example after rotating from 1920x1080 to
    /// 1080x1920, and releases the old one first.
    /// </summary>
    void ResizeTextureIfNeeded(){
        if (m_renderTexture == null)
            m_renderTexture = new RenderTexture(Screen.width, Screen.height, 24, RenderTextureFormat.Default);
        else if (Screen.width != m_renderTexture.width || Screen.height != m_renderTexture.height ){
            m_renderTexture.Release();
            m_renderTexture = new RenderTexture(Screen.width, Screen.height, 24, RenderTextureFormat.Default);
        }
    }

    void OnPreRender()
    {
        if(m_grabFrame){
            m_grabFrame = false;
            ResizeTextureIfNeeded();
            m_camera.targetTexture = m_renderTexture;
            m_camera.clearFlags = CameraClearFlags.SolidColor;
            m_camera.backgroundColor = new Color(0f, 0f, 0f, 0f);
        }
    }
    
    void OnPostRender()
    {
        // This is only true on a grab frame, because OnPreRender is the only place here that sets
        // a target texture.
        if (m_camera.targetTexture != null){
            // The camera is detached first, and then the blit with a null destination draws the
            // captured frame to the screen, so the grab frame still shows.
            m_camera.targetTexture = null;
        
            // NOTE: Only works in Post OnRender if MSAA is not active. To solve it, use: 
            //https://gamedev.stackexchange.com/questions/147427/taking-snapshot-of-camera-in-post-render-with-msaa-enabled/147719#147719
            Graphics.Blit(m_renderTexture, null as RenderTexture);
            m_doneGrabbing = true;
            m_camera.clearFlags = CameraClearFlags.Nothing;
        }
    }
}
