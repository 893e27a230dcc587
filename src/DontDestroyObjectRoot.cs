/*
 * Keeps its GameObject alive across scene loads by marking it in Awake.
 */
using UnityEngine;

public class DontDestroyObjectRoot : MonoBehaviour 
{
	void Awake()
	{
		DontDestroyOnLoad (this);
	}
}
