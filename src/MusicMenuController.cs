/*
 * Backs one entry of the music menu. Each entry holds an index into the file manager's music list
 * and highlights itself on enable when that index is the saved choice. On selection it switches
 * the music, swaps the sound-effect set and saves. Reopening the menu afterwards makes every entry
 * run OnEnable again, so only the new choice stays highlighted.
 */
using UnityEngine;
using UnityEngine.UI;

public class MusicMenuController : MonoBehaviour {

    private FileManager fm;

    public int index;
    private static int[] unselectedColor = new int[3] { 0, 116, 131 };
    private static int[] selectedColor = new int[3] { 0, 67, 81 };



    void OnEnable()
    {
        fm = FileManager.Instance;

        if(fm.usedMusic == index)
        {

            GetComponent<Image>().color = RGBColor(selectedColor);
        }
        else
        {
            GetComponent<Image>().color = RGBColor(unselectedColor);
        }
    }

    public void SelectSong()
    {
        fm.playSound(fm.tap);
        // Choosing the current song again does nothing, not even a save.
        if(fm.usedMusic != index)
        {
            GetComponent<Image>().color = RGBColor(selectedColor);
            fm.usedMusic = index;

            // Index 0 stands for a random song, restarted from its first sample; any other index
            // plays that clip from the list.
            if(index == 0)
            {
                fm.music.timeSamples = 0;
                fm.ChooseRandomSong();
            }
            else
            {
                fm.music.clip = fm.musicList[index];
                fm.music.Play();
            }

            // Index 1 uses the original effect clips with their own volumes and pitches and sets
            // the controller's music speed to 8. Every other choice uses the alternate clips and
            // speed 4.
            if(index == 1)
            {
                fm.tap.clip = fm.originalTapClip;
                fm.point1.clip = fm.originalPoint1Clip;
                fm.points2.clip = fm.originalPoints2Clip;
                fm.pointsPerfect.clip = fm.originalPointsPerfectClip;
                fm.purchase.clip = fm.originalPurchaseClip;

                fm.music.volume = 0.15f;
                fm.points2.volume = 1f;
                fm.point1.volume = 0.5f;
                fm.tap.volume = 0.4f;
                fm.purchase.volume = 1f;
                fm.pointsPerfect.volume = 1f;

                fm.point1.pitch = 0.59f;
                fm.purchase.pitch = 1f;
                fm.pointsPerfect.pitch = 1f;

                Controller.Singleton.musicSpeed = 8f;
            }
            else
            {
                fm.tap.clip = fm.tapClip;
                fm.point1.clip = fm.point1Clip;
                fm.points2.clip = fm.points2Clip;
                fm.pointsPerfect.clip = fm.pointsPerfectClip;
                fm.purchase.clip = fm.purchaseClip;

                fm.music.volume = 0.5f;
                fm.points2.volume = 0.4f;
                fm.point1.volume = 0.2f;
                fm.tap.volume = 0.6f;
                fm.purchase.volume = 0.4f;
                fm.pointsPerfect.volume = 0.4f;

                fm.point1.pitch = 1f;
                fm.purchase.pitch = 1.2f;
                fm.pointsPerfect.pitch = 1.4f;

                Controller.Singleton.musicSpeed = 4f;
            }

            

            fm.Save();

            MainMenu.Singleton.musicMenu.SetActive(false);
            MainMenu.Singleton.musicMenu.SetActive(true);
        }

    }

    /// <summary>
    /// Caps each channel at 255 and scales it to 0..1, so {0, 67, 81} becomes about (0, 0.26,
    /// 0.32). Values below 0 pass through unchanged.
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
