// Part of the engine stand-in (Unity is not available here): Camera (settings kept, projection math from its transform; nothing is drawn).
using System;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

	public class Camera : Behaviour
	{
		internal static int renderCount;

		public float fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000, depth;
		public Rect rect = new Rect(0, 0, 1, 1);
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Color backgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0);
		public int cullingMask = -1;
		public bool allowHDR = true, allowMSAA = true;

		public Rect pixelRect
		{
			get => new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height);
			set => rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height);
		}
		public float aspect { get { Rect r = pixelRect; return r.height > 0 ? r.width / r.height : 1; } }

		public void Render() { renderCount++; }

		// Viewport x, y in 0..1 of this camera's rect; z = depth along the camera's forward (world units).
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float ty = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
			return new Vector3(0.5f + 0.5f * l.x / (l.z * ty * aspect), 0.5f + 0.5f * l.y / (l.z * ty), l.z);
		}
		// Pixels from the bottom left of the screen.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			Rect r = pixelRect;
			return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
		}
		// As Unity: the ray starts on the near plane and goes through the point.
		public Ray ViewportPointToRay(Vector3 position)
		{
			float ty = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
			Vector3 d = transform.rotation * new Vector3((2 * position.x - 1) * ty * aspect, (2 * position.y - 1) * ty, 1);
			return new Ray(transform.position + d * nearClipPlane, d);
		}
	}
}
