/*
 * Shows or hides the object tr: a true _hide hides it.
 */
using UnityEngine;

public class AdjustShadowEnemies : MonoBehaviour 
{
	public Transform tr;

    public void DisableShadow(bool _hide)
    {
        NGUITools.SetActive(tr.gameObject, !_hide);
    }
}
