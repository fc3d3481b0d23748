/*
 * Holds a public integer scene index as plain shared data.
 */
using UnityEngine;

public class GlobalVar
{
    public int scene;
	void Start()
    {
        scene = 0;
    }

}
