/*
 * Shows one of the numbered pictures g1 to g13 on its Image, picked at random on Start unless
 * autoPic is off.
 */
using UnityEngine;
using UnityEngine.UI;
using KMono;
using RennoTo.Util;

public class PicItem : MonoBehaviour
{
    const int MAX_ID = 13;

    int _picId;

    public int picId
    {
        get
        {
            return _picId;
        }
        set
        {
            // Setting picId reloads the sprite at once, so 7 loads Art/Sprite/pic/g7.
            _picId = value;
            UpdatePic();
        }
    }

    public bool autoPic = true;

    void Start()
    {
        if (autoPic)
        {
            // Chooses a picture from 1 to MAX_ID; KRand.RandInt(n) returns 0 to n-1.
            this.picId = KRand.RandInt(MAX_ID) + 1;
        }
    }

    void OnEnable()
    {
    }

    protected void UpdatePic()
    {
        KMonoTool.SetSpriteWithSize(this.GetComponent<Image>(), "Art/Sprite/pic/g" + picId);
    }
}
