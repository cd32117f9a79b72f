/*
 * Forwards a click to a TrayObject, taking it from the parent when none is assigned.
 */
using UnityEngine;

public class HandlerJuice : MonoBehaviour
{
	[SerializeField]
	private TrayObject tray;

	private TrayObject Tray
	{
		get
		{
			if (tray == null)
			{
				tray = base.transform.parent.GetComponent<TrayObject>();
			}
			return tray;
		}
		set
		{
			tray = value;
		}
	}

	public void Click()
	{
		if (Tray != null)
		{
			Tray.SimulateClick();
		}
	}
}
