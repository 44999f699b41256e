/*
 * Reassigns every child renderer's shared materials to the currently loaded shader that has the
 * same name, which rebinds the shaders of loaded models; this affects every object sharing those
 * materials.
 */
using UnityEngine;

public class ReShader : MonoBehaviour
{
	public Renderer[] renderers;
	public Material[] materials;
	public string[] shaders;

	void Awake ()
	{
		renderers = GetComponentsInChildren <Renderer> ();
	}

	void Start ()
	{
		foreach (Renderer render in renderers)
		{
			materials = render.sharedMaterials;
			shaders = new string[materials.Length];

			for (int i=0; i<materials.Length; i++)
			{
				if (materials[i] == null) continue;				
				shaders[i] = materials[i].shader.name;
			}

			for (int i=0; i<materials.Length; i++)
			{ 	
				if (materials[i] == null) continue;
				materials[i].shader = Shader.Find (shaders[i]);
			}
		}
	}
	
}
