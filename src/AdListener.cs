/*
 * Optional load, load-failure, close and click callbacks that ad implementations invoke.
 */
using UnityEngine;
using System;

public class AdListener {
    public Action AdLoaded;
    public Action AdFailedToLoad;
    public Action AdClosed;
	public Action AdClicked;
}
