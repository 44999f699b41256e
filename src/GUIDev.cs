/*
 * Draws a developer menu with IMGUI whenever the static show flag is set. A return button goes
 * back to the main menu and resets the state. A load button refreshes the static map list and sets
 * state 1, which lists each map title as a button that points CLoader at a local file host and
 * loads that map. OnGUI relies on tBlack from LoadEnd and on the rectangles from OnResize.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUIDev : MonoBehaviour
{
 public static void SetActive(bool v) { show = v; }
 static bool show = false;

 Texture2D tBlack;

 int state;
 Rect[] rButton = new Rect[10];
 Rect[] rList = new Rect[10];

 public static List<GameClass.MapData> maplist = new List<GameClass.MapData>();
 public static GameClass.MapData currmap = null;

 void LoadEnd()
 {
  tBlack = TEX.GetTextureByName("black");
 }
 
 void OnResize()
 {
  // Slot i has its top at YRES(200) + YRES(60) * i. Button 1 uses slot 2, which leaves one empty
  // slot below button 0.
  rButton[0] = new Rect(GUIM.YRES(20), GUIM.YRES(200) + GUIM.YRES(60) * 0, GUIM.YRES(200), GUIM.YRES(40));
  rButton[1] = new Rect(GUIM.YRES(20), GUIM.YRES(200) + GUIM.YRES(60) * 2, GUIM.YRES(200), GUIM.YRES(40));
  rButton[2] = new Rect(GUIM.YRES(20), GUIM.YRES(200) + GUIM.YRES(60) * 3, GUIM.YRES(200), GUIM.YRES(40));
  rButton[3] = new Rect(GUIM.YRES(20), GUIM.YRES(200) + GUIM.YRES(60) * 4, GUIM.YRES(200), GUIM.YRES(40));

  for(int i = 0; i < 10; i++)
  rList[i] = new Rect(GUIM.YRES(400), GUIM.YRES(200) + GUIM.YRES(60) * i, GUIM.YRES(200), GUIM.YRES(40));
 }

 void OnGUI()
 {
  if (!show) return;

  if(DrawButton(rButton[0], "Вернуться"))
  {
   GUIMain.cs.HideAll();
   GUIMain.SetActive(true);
   state = 0;
  }

  if(DrawButton(rButton[1], "Загрузить карту"))
  {
   LoadMapList();

   state = 1;
  }

  // state stays at 1 across frames, so the map list stays drawn until the return button sets it
  // back to 0.
  if(state == 1)
  for(int i = 0; i < maplist.Count; i++)
  {
   if(DrawButton(rList[i], maplist[i].title))
   {
    CLoader.host = "file://C://PROJECTS/FPSPROJECT/Maps";
    CLoader.ext = "unity3d";
    CLoader.LoadLevel(maplist[i].title);
    // Once one map load has started, the remaining list buttons are not drawn for this frame.
    break;
   }
  }
 }

 bool DrawButton(Rect r, string text)
 {
  GUI.DrawTexture(r, tBlack);
  GUIM.DrawText(r, text, TextAnchor.MiddleCenter, BaseColor.Yellow, 0, 20, false);
  if (GUIM.HideButton(r)) return true;
  return false;
 }

 void LoadMapList()
 {
  maplist.Clear();
  for(int i = 2; i <= 5; i++)
  maplist.Add(new GameClass.MapData("map" + i, "file://C://PROJECTS/FPSPROJECT/Maps"));
 }

}
