using UnityEngine.UI;
using UnityEngine;
/// <summary>
/// This holds a material but applies it nowhere in this class.
/// </summary>
public class OverrideUIShaderTool : MonoBehaviour {

	#region Public var
	public Material overrideWithMaterial;
	#endregion

	#region Unity methods
	// Use this for initialization
	void Start () {
	
	}
	#endregion

	#region Methods
	// Update is called once per frame
	void Update () {
	}
	#endregion
} // class OverrideUIShaderTool
