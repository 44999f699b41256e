/*
 * Shows four clickable class cards side by side while the static show flag is set. OnResize sets
 * out the cards, LoadEnd loads their images, and a click on card c sends class c to the server,
 * closes the menu and locks the cursor. If the player is not spectating, a hint is also shown.
 */
using UnityEngine;

public class HUDSelect : MonoBehaviour
{
    static public bool show = false;

    Texture2D tBlack;

    Rect[] rClass = new Rect[4];

    Rect[] rIcon = new Rect[4];
    Rect[] rLabel = new Rect[4];

    Texture2D[] tIcon = new Texture2D[4];

    static public void SetActive(bool val)
    {
        show = val;
    }

    void OnResize()
    {
        int w = (int)GUIM.YRES(140);
        int h = (int)GUIM.YRES(280);
        int b = (int)GUIM.YRES(16);
        int side = (int)(Screen.width / 2.0f);
        // Cards are w wide with gap b, two on each side of screen centre; for example, with a
        // centre of 960, w = 140 and b = 16, they start at 656, 812, 968 and 1124.
        rClass[0] = new Rect(side - w * 2 - b * 1.5f, GUIM.YRES(222), w, h);
        rClass[1] = new Rect(side - w - b * 0.5f, GUIM.YRES(222), w, h);
        rClass[2] = new Rect(side + b * 0.5f, GUIM.YRES(222), w, h);
        rClass[3] = new Rect(side + w + b * 1.5f, GUIM.YRES(222), w, h);

        for (int c = 0; c < 4; c++)
        {
            int iw = (int)GUIM.YRES(40);
            // Icon is centred horizontally, with its bottom edge one icon height above the card's
            // bottom, so the label strip below it is free.
            rIcon[c] = new Rect(rClass[c].x + (rClass[c].width - iw) / 2.0f, rClass[c].y + rClass[c].height - iw - iw, iw, iw);
            rLabel[c] = new Rect(rClass[c].x, rClass[c].y + rClass[c].height - iw, rClass[c].width, iw);
        }
    }

    void LoadEnd()
    {
        tBlack = TEX.GetTextureByName("black");

        // The array order must match the class ids, since the card index is what gets sent as the
        // class.
        tIcon[0] = Resources.Load("GUI/select_soldier") as Texture2D;
        tIcon[1] = Resources.Load("GUI/select_scout") as Texture2D;
        tIcon[2] = Resources.Load("GUI/select_tank") as Texture2D;
        tIcon[3] = Resources.Load("GUI/select_sniper") as Texture2D;
    }

    void OnGUI()
    {
        if (!show)
        {
            return;
        }
        for (int c = 0; c < 4; c++)
        {
            GUI.DrawTexture(rClass[c], tIcon[c]);
            GUI.DrawTexture(rIcon[c], GUIMain.tClass[c]);
            GUIM.DrawText(rLabel[c], GUIMain.sClass[c], TextAnchor.MiddleCenter, BaseColor.White, 0, 16, false);
            // The whole card is the button, and its index c goes unchanged to send_changeclass.
            if (GUIM.HideButton(rClass[c]))
            {
                Client.cs.send_changeclass(c);
                Console.Log("changeclass " + c);
                SetActive(false);
                Controll.lockcursor = true;
                if (!Spectator.isActive())
                {
                    HUD.SetHint("КЛАСС ИГРОКА СМЕНИТСЯ ПРИ СЛЕДУЮЩЕМ ВОЗРОЖДЕНИИ");
                }
            }
        }
    }
}
