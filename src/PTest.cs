/*
 * Startup check that prints the results of three PaiUtil calls on fixed hands, with insertCard's
 * return printed next to the array after the call.
 */
using UnityEngine;
using RennoTo.Util;
using RennoTo.Core;

public class PTest : MonoBehaviour
{
    PaiUtil pt = new PaiUtil();

    // Use this for initialization
    void Start()
    {
        int[] cards = { 1, 1, 1, 19 };
        KDebug.Print(pt.cardCan_out(cards));

        int[] cards2 = { 13, 16, 16, 11 };
        KDebug.Print(pt.calc36Cnt(cards2, 4));

        int[] cards3 = { 1, 1, 2, 2, 3 };
        int sCnt = pt.insertCard(cards3, 5, 15);
        KDebug.Print(sCnt, " list:", KJSON.Serialize(cards3));
    }

}
