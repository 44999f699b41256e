/*
 * Plays a footstep each time a player's p.dist passes a moving threshold. A short downward raycast
 * finds the triangle underfoot, maps it to its submesh's material, and reads that material's name
 * to pick a surface. A random clip for that surface is loaded once from Resources into a static
 * cache and played through the player's audio source.
 */
using System;
using GameClass;
using UnityEngine;
using Random = UnityEngine.Random;

public class PlayerAudio : MonoBehaviour
{
	public static void UpdateAudio(Player p, Transform tr)
	{
		if(p.health == 0)
			return;
		
		if(p.dist < p.tFS) return;

		AudioSource audio = p.po.audio;
		
		int surface = GetMaterialDown(tr == null? p.currPos : tr.localPosition);
		
		if(surface < 0) return;
		
		// Sets the next threshold 2.25 to 2.35 ahead, so no step plays until p.dist reaches it.
		p.tFS = p.dist + 2.25f + Random.Range(0f, 0.1f);
	
		// The int overload excludes its maximum, so clips 1 to 3 play, or 1 to 4 on grass; slot 0
		// stays empty.
		int clip = Random.Range(1, (surface == 2? 5 : 4));

		audio.volume = GUIOptions.volume;
		if(p.index == PLC.cs.localID)
			audio.volume = GUIOptions.volume / 2;

		audio.pitch = Random.Range(0.9f, 1.05f);

		if(surface == 0 && concrete[clip] == null)
			concrete[clip] = Resources.Load("Sounds/footsteps/Concrete/Concrete" + clip) as AudioClip;			
		else if(surface == 1 && metal[clip] == null)
			metal[clip] = Resources.Load("Sounds/footsteps/Metal/Metal" + clip) as AudioClip;
		else if(surface == 2 && grass[clip] == null)
			grass[clip] = Resources.Load("Sounds/footsteps/Grass/Grass" + clip) as AudioClip;
		else if(surface == 3 && sand[clip] == null)
			sand[clip] = Resources.Load("Sounds/footsteps/Sand/Sand" + clip) as AudioClip;
		
		if(surface == 0)
			audio.PlayOneShot(concrete[clip]);	
		else if(surface == 1)
			audio.PlayOneShot(metal[clip]);
		else if(surface == 2)
			audio.PlayOneShot(grass[clip]);
		else if(surface == 3)
			audio.PlayOneShot(sand[clip]);
	}
	
	private static int GetMaterialDown(Vector3 pos)
	{
		RaycastHit raycastHit;
		if(!Physics.Raycast(pos, Vector3.down, out raycastHit, 0.1f, PUtil.WorldMask))
			return -1;

		MeshCollider meshCollider = raycastHit.collider as MeshCollider;
		if(meshCollider == null)
			return 0;
		Mesh mesh = meshCollider.sharedMesh;
		// Subtracting each submesh's index count locates the hit; e.g. triangleIndex 50 gives 150,
		// submesh 0 holds 120 leaving 30, submesh 1 holds 90, so i is 1.
		int index = raycastHit.triangleIndex * 3;

		int i = 0;
		for(;  i < mesh.subMeshCount; i++)
		{
			int count = mesh.GetTriangles(i).Length;
			
			if(count > index)
				break;
			
			index -= count;
		}
		
		Material material = meshCollider.GetComponent<MeshRenderer>().sharedMaterials[i];
		
		// Name characters 4 to 6 choose the surface; any other name, and any collider other than a
		// mesh, counts as concrete.
		if(material.name.Length < 7)
			return 0;
		if(material.name[4] == 'M' && material.name[5] == 'E' && material.name[6] == 'T')
			return 1;
		
		if(material.name[4] == 'G' && material.name[5] == 'R' && material.name[6] == 'A')
			return 2;

		if(material.name[4] == 'S' && material.name[5] == 'A' && material.name[6] == 'N')
			return 3;

		return 0;
	}

	private static AudioClip[] concrete = new AudioClip[4];
	private static AudioClip[] metal = new AudioClip[4];
	private static AudioClip[] grass = new AudioClip[5];
	private static AudioClip[] sand = new AudioClip[4];
}
