/*
 * Backs one shop entry: a circle or lock-dot skin, chosen by whether the object name contains
 * Circle or Dot, with an index into the file manager's texture arrays. On enable it reads the
 * unlocked index lists to set its unlocked flag and a color: selected, unlocked, or black for
 * locked. BuySelect selects an owned item, does nothing when the coins can't cover the price, or
 * buys the item. It then restarts the shop menu so every entry refreshes its color and the coin
 * labels update.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class Shop : MonoBehaviour {

    public Text priceTxT;
    public int price;
    public int index;
    public bool unlocked;
    FileManager fm;

    private static int[] lockedcolor = new int[3] {0, 0, 0};
    private static int[] unlockedColor = new int[3] { 128, 165, 169 };
    private static int[] selectedColor = new int[3] {0, 244, 255};

    void OnEnable()
    {
        fm = FileManager.Instance;
        priceTxT.text = price.ToString();
        // Circle entries are checked before Dot entries; an entry whose name contains neither
        // always shows as locked.
        if (gameObject.name.Contains("Circle") && fm.unlockedCircleIndexes.Contains(index))
        {
            if (fm.usedCircle == index)
            {
                GetComponent<Image>().color = RGBColor(selectedColor);
            }
            else
            {
                GetComponent<Image>().color = RGBColor(unlockedColor);
            }
            unlocked = true;
        }
        else if(gameObject.name.Contains("Dot") && fm.unlockedLockDotIndexes.Contains(index))
        {
            if (fm.usedLockDot == index)
            {
                GetComponent<Image>().color = RGBColor(selectedColor);
            }
            else
            {
                GetComponent<Image>().color = RGBColor(unlockedColor);
            }
            unlocked = true;
        }
        else
        {
            GetComponent<Image>().color = RGBColor( lockedcolor);
            unlocked = false;
        }
    }

    public void BuySelect()
    {
        // An owned item is only selected: its textures go onto the shared materials and the choice
        // is saved, with no coins spent.
        if(unlocked)
        {
            if(gameObject.name.Contains("Circle"))
            {
                fm.usedCircle = index;
                fm.circleMat.mainTexture = fm.circle[index];

            }
            else if(gameObject.name.Contains("Dot"))
            {
                fm.usedLockDot = index;
                fm.dotMat.mainTexture = fm.dot[index];
                fm.lockDotMat.mainTexture = fm.lockDot[index];

            }

            GetComponent<Image>().color = RGBColor(selectedColor);
            fm.playSound(fm.tap);
            fm.Save();
        }
        else if(fm.coins < price)
        {
            fm.playSound(fm.tap);
        }
        else
        {


            System.Collections.Generic.Dictionary<string, object> eventParams = new System.Collections.Generic.Dictionary<string, object>();
            eventParams.Add("shapesUnlocked", 1);

            UnityEngine.Analytics.Analytics.CustomEvent("version1.1", eventParams);

            fm.playSound(fm.purchase);
            // Buying deducts the price, so 120 coins and a price of 100 leave 20. It then records
            // the index as unlocked and selects it, all in one save.
            fm.coins -= price;
            unlocked = true;

            if (gameObject.name.Contains("Circle"))
            {
                fm.usedCircle = index;
                fm.unlockedCircleIndexes.Add(index);
                fm.circleMat.mainTexture = fm.circle[index];

            }
            else if (gameObject.name.Contains("Dot"))
            {
                fm.usedLockDot = index;
                fm.unlockedLockDotIndexes.Add(index);
                fm.dotMat.mainTexture = fm.dot[index];
                fm.lockDotMat.mainTexture = fm.lockDot[index];

            }
            GetComponent<Image>().color = RGBColor(selectedColor);
            fm.Save();
        }

        // Switching the menu off and on runs OnEnable again on every entry, which clears the
        // previous selection highlight.
        MainMenu.Singleton.shopMenu.SetActive(false);
        MainMenu.Singleton.coinsTxT.text = fm.coins.ToString();
        MainMenu.Singleton.coinsShopTxT.text = fm.coins.ToString();

        MainMenu.Singleton.shopMenu.SetActive(true);
    }

    /// <summary>
    /// Same mapping as the music menu: each channel is capped at 255 and divided by it, so {128,
    /// 165, 169} gives about (0.50, 0.65, 0.66).
    /// </summary>
    Color RGBColor(int[] colors)
    {
        float r = colors[0];
        float g = colors[1];
        float b = colors[2];

        if (r > 255)
            r = 255;
        if (g > 255)
            g = 255;
        if (b > 255)
            b = 255;

        r = r / 255;
        g = g / 255;
        b = b / 255;
        return new Color(r, g, b);
    }
}
