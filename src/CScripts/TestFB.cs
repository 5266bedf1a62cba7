using UnityEngine;
using System.Collections;

public class TestFB : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
		StartCoroutine (findTex ());
			
	}

	// Update is called once per frame
	void Update () {
	
	}


	/// <summary>
	/// Downloads an image and applies it as the mesh's main texture.
	/// </summary>
	IEnumerator findTex(){
		WWW www = new WWW ("https://cdn.example/profile/avatar_200x200.jpg");
		yield return www;
		Texture2D m_tex = www.texture;
		// This waits one frame. The texture is already loaded.
		yield return m_tex;
		GetComponent<MeshRenderer>().material.mainTexture = m_tex;
	}

}
