/*
 * Shows a text that fades to a quarter alpha over t seconds while rising floatY units, then
 * destroys its own GameObject.
 */
using RennoTo.Tween;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class FloatText : MonoBehaviour
{
    public Text fText;
    public KTweenColor tColor;
    public float floatY = 80;

    public void Float(string str, float t = 1f)
    {
        fText.text = str;
        tColor.duration = t;
        Color c = fText.color;
        tColor.start = c;
        c.a = 0.25f;
        tColor.end = c;
        tColor.StartTween(delegate(Color cc)
        {
            fText.color = cc;
        });

        transform.DOLocalMoveY(transform.localPosition.y + floatY, t);
        // Invoke finds the method by name, so renaming Dissmiss stops the cleanup.
        Invoke("Dissmiss", t);
    }

    protected void Dissmiss()
    {
        Destroy(this.gameObject);
    }
}
