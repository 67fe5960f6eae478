/*
 * Holds the four Text fields of one score column; no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreColItem : MonoBehaviour {
	
	public Text t_name;
	public Text t_last;
	public Text t_score;
	public Text t_tick;

}
