using System.Collections.Generic;
using UnityEngine;
using Fenlera;

public class SelectiveGameObjectDestroyer : MonoBehaviourBase {
    [Tooltip("Delay before applying this script. Default: 0")]
    public float delay;
    [Tooltip("Destroy specific components only. The components can be in another GameObject.")]
    public Component[] componentsToDestroy;
    [Tooltip("Which platform(s) you want to run this script. Default: RuntimePlatform.WebGLPlayer")]
    public List<RuntimePlatform> platforms = new List<RuntimePlatform>() { RuntimePlatform.WebGLPlayer };
    [Tooltip("Destroy the entire GameObject itself in the specified platform(s). Default: true")]
    public bool destroyThisGameObject = true;

    /* NOTE! 
     * RuntimePlatform.OSXEditor - Destroys the component only when you're running in the Editor, outside the Editor the component stays for Mac.
     * RuntimePlatform.WindowsEditor - Destroys the component only when you're running in the Editor, outside the Editor the component stays for Windows.
     */
    void Awake(){
        // AppUtils.Platform is compared with the list, and the editor platforms count only while
        // running inside the editor.
        if (platforms.Contains(AppUtils.Platform)){
            if (delay > 0){
                // Invoke is called here with a method and not a name, so it relies on a
                // MonoBehaviourBase overload.
                Invoke(DoDestroy, delay);
            }else{
                DoDestroy();
            }
        }
    }

    /// <summary>
    /// DestroyImmediate removes the objects within this same frame, so later Awake or Start calls
    /// never see them.
    /// </summary>
    void DoDestroy(){
        if(componentsToDestroy.Length > 0){
            for (int i = 0; i < componentsToDestroy.Length; i++){
                DestroyImmediate(componentsToDestroy[i]);
            }
        }
        if(destroyThisGameObject){
            DestroyImmediate(gameObject);
        }  
    }
}
