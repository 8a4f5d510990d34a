/*
 * Assigns an empty click handler to UEL when the reference is set.
 */
using UnityEngine;

public class TestBack : MonoBehaviour 
{

    public UIEventListener UEL;
	void Start () 
    {
        if (UEL)
        {
            UEL.onClick = go =>
                {
                };
        }
	}

}
