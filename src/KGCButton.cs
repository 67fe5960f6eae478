/*
 * Pulses the target's x and y scale between sto and sfrom once every loopTime seconds, and opens
 * the Game Center view when clicked.
 */
using UnityEngine;
using RennoTo.Social;

public class KGCButton : MonoBehaviour {
	public GameObject target;

	protected float curTime;

	public float sfrom = 1f;
	public float sto = 1.5f;
	public float loopTime = 2f;

	protected Vector3 r_scale = Vector3.one;
	void Update()
	{
		curTime += Time.deltaTime;
		while (curTime >= loopTime)
		{
			curTime -= loopTime;
		}

		// rv rises from 0 to 1 over the first half of the loop and falls back over the second.
		// With loopTime 2 and curTime 0.5, rv is 0.5 and the scale is 1.25.
		float rv = curTime / loopTime * 2f;
		if (rv >= 1)
		{
			rv = 2f - rv;
		}
		r_scale.x = r_scale.y = sfrom * rv + sto *(1f - rv);
		target.transform.localScale = r_scale;
	}

	public void OnGCClick()
	{
		KGameSocial.GetInstance().ShowGamecenter();
	}
}
