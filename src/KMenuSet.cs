/*
 * Settings panel. The toggle shows the inverse of KAudio.sfxEnable, so checked means sound effects
 * are off. A button opens a mail link.
 */
using UnityEngine;
using RennoTo;
using KMono;
using UnityEngine.UI;
using RennoTo.Util;

public class KMenuSet : KMono.KMono
{
	public Toggle u_toggle;

	void Start()
	{
		u_toggle.isOn = !KAudio.sfxEnable;
	}
	
	public void OnSFXChange(bool selected)
	{
		KDebug.Print(selected);
		KAudio.sfxEnable = !selected;
	}
	
	public void OnOpenMail()
	{
		Application.OpenURL("mailto:support@mail.example");
	}
}
