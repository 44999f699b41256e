/*
 * Shows a store screen of crystal packs. Awake publishes the instance in cs so other code can
 * reach UpdateItem. Start swaps the default labels and costs for localised strings, and UpdateItem
 * can then overwrite a cost with a price matched by SKU. LoadEnd loads the textures and OnResize
 * lays out a row of cards. OnGUI draws the top menu, the panel, packs 1 to 5 and a close button.
 * Clicking a pack leaves fullscreen and calls GP.cs.BuyCrystal with the pack index.
 */
using UnityEngine;

public class GUIGold : MonoBehaviour
{
 public static GUIGold cs = null;
 public static void SetActive(bool v) { show = v; }
 static bool show = false;

 Texture2D tGray, tBack, tBlack, tOrange, tBlue, tClose, tCrBack, tCrBack2;

 Rect rBody, rLine, rClose;

 string sBuyCrystal;

 Rect[] rGold = new Rect[6];
 Rect[] rGoldImg = new Rect[6];
 Rect[] rGoldImgH = new Rect[6];
 Rect[] rGoldText = new Rect[6];
 Rect[] rGoldText2 = new Rect[6];

 /// <summary>
 /// sGold, sGoldSKU, sCost and tGold are parallel arrays indexed by pack id 0 to 5.
 /// </summary>
 string[] sGold = new string[] { "15 кристалов\n", "75 кристалов\n<color=yellow>+5 кристалов</color>", "150 кристалов\n<color=yellow>+20 кристалов</color>", "375 кристалов\n<color=yellow>+75 кристалов</color>", "750 кристалов\n<color=yellow>+200 кристалов</color>", "1500 кристалов\n<color=yellow>+500 кристалов</color>" };
 string[] sGoldSKU = new string[] { "skip", "crystal_1", "crystal_2", "crystal_3", "crystal_4", "crystal_5" };
 /// <summary>
 /// LoadLang overwrites all six entries. A price set by UpdateItem therefore lasts only if
 /// UpdateItem runs after Start.
 /// </summary>
 static string[] sCost = new string[] { "1 голос", "5 голосов", "10 голосов", "25 голосов", "50 голосов", "100 голосов" };

 Texture2D[] tGold = new Texture2D[6];

 void Awake()
 {
  cs = this;
 }

 void Start()
 {
  LoadLang();
 }

 void LoadLang()
 {
  sGold[0] = Lang.GetString("_15_CRYSTAL");
  sGold[1] = Lang.GetString("_75_CRYSTAL");
  sGold[2] = Lang.GetString("_150_CRYSTAL");
  sGold[3] = Lang.GetString("_375_CRYSTAL");
  sGold[4] = Lang.GetString("_750_CRYSTAL");
  sGold[5] = Lang.GetString("_1500_CRYSTAL");

  sCost[0] = Lang.GetString("_1_VK");
  sCost[1] = Lang.GetString("_5_VK");
  sCost[2] = Lang.GetString("_10_VK");
  sCost[3] = Lang.GetString("_25_VK");
  sCost[4] = Lang.GetString("_50_VK");
  sCost[5] = Lang.GetString("_100_VK");

  sBuyCrystal = Lang.GetString("_BUY_CRYSTALS");
 }

 public void UpdateItem(string sku, string price)
 {
  // Matching is by substring, in index order, and stops at the first hit. For example,
  // "store.crystal_3" contains "crystal_3", so sCost[3] becomes the price. An SKU that matches
  // nothing leaves every cost unchanged.
  for(int i = 0; i < 6; i++)
  if (sku.Contains(sGoldSKU[i]))
  {  
   sCost[i] = price;
   break;
  }
 }

 void LoadEnd()
 {
  tGray = TEX.GetTextureByName("scorelabel");
  tBlack = TEX.GetTextureByName("scoreback");
  tBack = Resources.Load("GUI/menu/background") as Texture2D;
  tOrange = TEX.GetTextureByName("orange");
  tBlue = TEX.GetTextureByName("blue");
  tClose = Resources.Load("GUI/close") as Texture2D;
  tCrBack = Resources.Load("GUI/crystal/crback") as Texture2D;
  tCrBack2 = Resources.Load("GUI/crystal/crback2") as Texture2D;

  for(int i = 0; i < 6; i++)
  tGold[i] = Resources.Load("GUI/crystal/crystal" + i) as Texture2D;
 }

 void OnResize()
 {
  rBody = new Rect(0, GUIM.YRES(154), Screen.width, GUIM.YRES(480));
  rLine = new Rect(rBody.x + GUIM.YRES(13), rBody.y + GUIM.YRES(13), Screen.width - GUIM.YRES(79), GUIM.YRES(41));
  rClose = new Rect(Screen.width - GUIM.YRES(54), rLine.y, GUIM.YRES(41), GUIM.YRES(41));

  int y = (int)GUIM.YRES(300);
  int width = (int)GUIM.YRES(140);
  int height = (int)GUIM.YRES(200);
  int ofs = (int)GUIM.YRES(10);

  // Cards step right by width + ofs from a first card 3.5 steps left of centre. With width 140 and
  // ofs 10, card 0 starts 525 left of centre and card 5 starts 225 right of it.
  rGold[0] = new Rect(Screen.width / 2f - (width + ofs) * 3.5f, y, width, height);
  rGold[1] = new Rect(rGold[0].x + rGold[0].width + ofs, y, width, height);
  rGold[2] = new Rect(rGold[1].x + rGold[1].width + ofs, y, width, height);
  rGold[3] = new Rect(rGold[2].x + rGold[2].width + ofs, y, width, height);
  rGold[4] = new Rect(rGold[3].x + rGold[3].width + ofs, y, width, height);
  rGold[5] = new Rect(rGold[4].x + rGold[4].width + ofs, y, width, height);

  int antiofs = 1;

  for (int i = 0; i < 6; i++)
  {
   // The crystal image is a square of side width, centred vertically in the card. With height 200
   // and width 140, d is 30.
   float d = (rGold[i].height - rGold[i].width) * 0.5f;
   rGoldImg[i] = new Rect(rGold[i].x, rGold[i].y + d, rGold[i].width, rGold[i].width);
   rGoldImgH[i] = new Rect(rGoldImg[i].x + antiofs, rGoldImg[i].y + antiofs, rGoldImg[i].width, rGoldImg[i].height);
   rGoldText[i] = new Rect(rGold[i].x, rGold[i].y + rGold[i].height - GUIM.YRES(56), rGold[i].width, GUIM.YRES(32));
   rGoldText2[i] = new Rect(rGold[i].x, rGold[i].y, rGold[i].width, GUIM.YRES(32));
  }
 }

 void OnGUI()
 {
  if (!show) return;

  GUITop.cs.DrawMenu();

  GUI.DrawTexture(rBody, tBlack);
  GUI.DrawTexture(rLine, tGray);

  GUIM.DrawText(rLine, sBuyCrystal, TextAnchor.MiddleCenter, BaseColor.White, 0, 16);

  DrawGold(1);
  DrawGold(2);
  DrawGold(3);
  DrawGold(4);
  DrawGold(5);

  DrawClose();
 }

 void DrawGold(int id)
 {
  // The back texture swaps while the pointer is over the card. The image is drawn the same way in
  // both branches.
  if (GUIM.Contains(rGold[id]))
  {
   GUI.DrawTexture(rGold[id], tCrBack2);
   GUI.DrawTexture(rGoldImg[id], tGold[id]);
  }
  else
  {
   GUI.DrawTexture(rGold[id], tCrBack);
   GUI.DrawTexture(rGoldImg[id], tGold[id]);
  }

  GUIM.DrawText(rGoldText[id], sGold[id], TextAnchor.UpperCenter, BaseColor.White, 0, 14);
  GUIM.DrawText(rGoldText2[id], sCost[id], TextAnchor.LowerCenter, BaseColor.White, 0, 16, true);
  if (GUIM.HideButton(rGold[id]))
  {
   // Fullscreen is switched off before the purchase call on every click.
   Screen.fullScreen = false;
   GP.cs.BuyCrystal(id);
  }
 }

 void DrawClose()
 {
  GUI.DrawTexture(rClose, tOrange);
  GUI.DrawTexture(rClose, tClose);

  // Closing hides all menus and reopens the main menu.
  if (GUIM.HideButton(rClose))
  {
   GUIMain.cs.HideAll();
   GUIMain.SetActive(true);
  }
 }

}
