/*
 * Renders a GameObject into a GUI rectangle through a hidden depth-only camera that sees only
 * layer 9. Awake must create the camera before any Draw call. Draw moves the object to the given
 * pose and renders it once. With fx 1, the object is tinted black for 0.1 s after SetFX and white
 * after that.
 */
using UnityEngine;

public class GUI3D : MonoBehaviour
{
  public static Camera csCam = null;
  static int fx;
  static float tStart;

  void Awake()
  {
    csCam = gameObject.AddComponent<Camera>();
    csCam.enabled = false;
    csCam.clearFlags = CameraClearFlags.Depth;
    csCam.cullingMask = 1 << 9;
    csCam.fieldOfView = 20f;
    csCam.allowHDR = false;
    csCam.allowMSAA = false;
  }

  public static void SetFX(int val)
  {
    fx = val;
    tStart = Time.time;
  }

  public static void Draw(Rect r, GameObject go, Vector3 pos, Vector3 rot)
  {
    if(go == null) return;
    if(r.y+r.height-GUIM.offsety2<0) return;
    // Converts the top-down GUI rectangle to the camera's bottom-up normalized viewport; e.g. r.y
    // 100, height 100, screen 600, no offsets gives y = 1-200/600 ≈ 0.667.
    csCam.rect = new Rect(
      (r.x+GUIM.offsetx)/Screen.width,
      1-(r.y+r.height+GUIM.offsety-GUIM.offsety2)/Screen.height,
      r.width/Screen.width,
      r.height/Screen.height);
    bool wasActive = go.activeSelf;
    Vector3 oldPos = go.transform.position;
    Vector3 oldRot = go.transform.eulerAngles;
    go.SetActive(true);
    go.transform.position = pos;
    go.transform.eulerAngles = rot;
    if(fx==1)
    {
      Renderer[] renderers = go.GetComponentsInChildren<Renderer>();
      if(Time.time<tStart+0.1) foreach(Renderer rend in renderers) rend.material.SetColor("_Color", Color.black);
      else foreach(Renderer rend in renderers) rend.material.SetColor("_Color", Color.white);
    }
    csCam.Render();
    go.SetActive(wasActive);
    go.transform.position = oldPos;
    go.transform.eulerAngles = oldRot;
  }
}
