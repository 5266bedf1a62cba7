/*
 * Runs a shine forever: every five seconds the material's _ProcessValue is set to -0.5 and then
 * tweened to 2 over five seconds.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class ShinyEffect : MonoBehaviour
{
	[SerializeField]
	Material _material;
	// Use this for initialization
	void Start ()
	{
		StartCoroutine("Shine");
	}

	IEnumerator Shine()
	{
		while(true){
			_material.SetFloat("_ProcessValue",-0.5f);
			_material.DOFloat(2f,"_ProcessValue",5f);
			yield return new WaitForSeconds(5f);
		}

	}
	

}
